using System.Linq;
using WelreRio.NetSuite.OpenAir.Service;
using Xunit;

namespace ServiceClients.Tests
{
    public class OpenAirServiceTests
    {
        [Fact]
        public void CustomFieldsTravelWithTheirObjects()
        {
            using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw"))
            using (var service = new OpenAirServiceEx())
            {
                service.Url = "http://" + server.Host + "/soap";
                LoginResult login = service.login(new LoginParams { company = "acme", user = "jo", password = "pw", api_namespace = "default", api_key = "k" });
                service.SessionHeaderValue = new SessionHeader { sessionId = login.sessionId };

                UpdateResult[] added = service.add2(
                    new oaBase[] { new oaCustomer { name = "North" }, new oaCustomer { name = "South" } },
                    new[]
                    {
                        new[] { new oaCustomField { name = "region_c", value = "N" } },
                        new[] { new oaCustomField { name = "region_c", value = "S" } },
                    });
                Assert.Equal(new[] { "A", "A" }, added.Select(r => r.status));
                Assert.Equal("S", server.Records("Customer").Single(r => r["name"] == "South")["region_c"]);

                // the custom field of the criteria object narrows the read
                ReadResult[] read = service.read2(
                    new[] { new ReadRequest { type = "Customer", method = "equal to", objects = new oaBase[] { new oaCustomer() } } },
                    new[] { new[] { new oaCustomField { name = "region_c", value = "S" } } });
                oaCustomer found = (oaCustomer)read[0].objects.Single();
                Assert.Equal("South", found.name);
                Assert.Equal(added[1].id, found.id);
            }
        }
    }
}
