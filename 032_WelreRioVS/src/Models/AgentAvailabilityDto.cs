/*
 * Holds two agent counts, one for offline agents and one for online agents.
 */
namespace WelreRio.VS.Models
{
    public class AgentAvailabilityDto
    {
        public int OfflineCount { get; set; }

        public int OnlineCount { get; set; }
    }
}
