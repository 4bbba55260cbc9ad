using System.Collections.Generic;
using System.Linq;
using WelreRio.Dynamics.Gp.Service;
using Xunit;

namespace ServiceClients.Tests
{
    public class DynamicsGpTests
    {
        [Fact]
        public void CompanyListFollowsTheIdRestriction()
        {
            var companies = new Dictionary<int, string> { { -1, "Sample" }, { 2, "Fabrikam" }, { 7, "Contoso" } };
            using (var server = new DynamicsGpServer.DynamicsGpServer(companies))
            using (var gp = new DynamicsGP())
            {
                gp.Url = "http://" + server.Host + "/DynamicsGPWebServices/DynamicsGPService.asmx";
                var criteria = new CompanyCriteria { Id = new BetweenRestrictionOfNullableOfInt32 { From = 0, To = 10 } };
                Company[] list = gp.GetCompanyList(criteria, new Context());
                Assert.Equal(new[] { "Fabrikam", "Contoso" }, list.Select(c => c.Name));
                Assert.Equal(7, list[1].Key.Id);
            }
        }
    }
}
