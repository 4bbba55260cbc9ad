using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WelreRio.SugarCrm.Service;
using Xunit;

namespace ServiceClients.Tests
{
    public class SugarCrmServiceTests
    {
        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("X2")));
        }

        [Fact]
        public void LoginReadsFieldsAndWritesEntries()
        {
            var modules = new Dictionary<string, string[][]>
            {
                { "Accounts", new[] { new[] { "name", "varchar" }, new[] { "employees", "int" } } },
            };
            using (var server = new SugarCrmServer.SugarCrmServer("admin", "secret", modules))
            using (var service = new SugarCrmService())
            {
                service.Url = "http://" + server.Host + "/service/v2_1/soap.php";
                entry_value login = service.login(new user_auth { user_name = "admin", password = Md5("secret") }, "test", new name_value[0]);

                new_module_fields fields = service.get_module_fields(login.id, "Accounts", null);
                Assert.Equal(new[] { "name", "employees" }, fields.module_fields.Select(f => f.name));

                new_set_entries_result result = service.set_entries(login.id, "Accounts", new[]
                {
                    new[] { new name_value { name = "name", value = "Acme" }, new name_value { name = "employees", value = "12" } },
                    new[] { new name_value { name = "name", value = "Globex" } },
                });
                List<Dictionary<string, string>> stored = server.Records("Accounts");
                Assert.Equal(stored.Select(r => r["id"]), result.ids);
                Assert.Equal("Acme", stored[0]["name"]);
                Assert.Equal("12", stored[0]["employees"]);
                Assert.Equal("Globex", stored[1]["name"]);
            }
        }
    }
}
