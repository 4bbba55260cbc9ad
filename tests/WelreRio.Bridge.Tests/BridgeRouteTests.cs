using System.IO;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WelreRio.Bridge.Tests
{
    public class BridgeRouteTests
    {
        private static string Config(string xsdVersion = "1.0", string authentication = "") => $@"<?xml version=""1.0"" encoding=""utf-8""?>
<WebBridgeConfiguration XSDVersion=""{xsdVersion}"">
  <Profiles>
    <Profile Name=""Default"">
      <Unit Name=""Runners"" MinNumberOfRunners=""1"" />
    </Profile>
  </Profiles>
  <Services>
    <Service Name=""Echo"" Timeout=""60"">
      <Package Path=""{Path.Combine(System.AppContext.BaseDirectory, "packages", "echo.dtsx")}"" ConnectionType=""File"" />
      <Inputs>
        <Input Name=""Message"" ChannelType=""Variable"">Hello</Input>
      </Inputs>
      <Outputs>
        <Output Name=""Message"" ChannelType=""Variable"" />
      </Outputs>
    </Service>
  </Services>
  {authentication}
  <Routing>
    <Route Path=""/echo"" Service=""Echo"" Method=""get"" WaitResult=""true"" InheritFromService=""true"" AuthRequired=""{(authentication.Length > 0 ? "true" : "false")}"">
      <Response>
        <Properties Format=""json"" />
      </Response>
    </Route>
    <Route Path=""/strict"" Service=""Echo"" Method=""get"" WaitResult=""true"">
      <Parameters>
        <Parameter Name=""Message"" ReadFrom=""querystring"" />
      </Parameters>
    </Route>
  </Routing>
</WebBridgeConfiguration>";

        [Fact]
        public async Task ConfiguredRoute_RunsThePackageAndReturnsItsOutput()
        {
            using var bridge = new BridgeProcess(Config());
            Assert.True(bridge.WaitUntilListening(), bridge.Log);
            using var client = bridge.CreateClient();

            var response = await client.GetAsync("/echo/World");

            var body = await response.Content.ReadAsStringAsync();
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var job = JObject.Parse(body)["Job"];
            Assert.True("Completed" == (string)job["Status"], body + bridge.Log);
            Assert.Equal("World", (string)job["Service"]["Outputs"][0]["Value"]);
        }

        [Fact]
        public async Task ExecutePackage_ShowsTheFormOfTheRoute()
        {
            using var bridge = new BridgeProcess(Config());
            Assert.True(bridge.WaitUntilListening(), bridge.Log);
            using var client = bridge.CreateClient();

            var response = await client.GetAsync("/ExecutePackage?route=/echo");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("action=\"/echo\"", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UnknownRoute_IsNotFound()
        {
            using var bridge = new BridgeProcess(Config());
            Assert.True(bridge.WaitUntilListening(), bridge.Log);
            using var client = bridge.CreateClient();

            var response = await client.GetAsync("/no-such-route");

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
        }

        [Fact]
        public async Task RouteWithoutItsMandatoryParameter_IsABadRequest()
        {
            using var bridge = new BridgeProcess(Config());
            Assert.True(bridge.WaitUntilListening(), bridge.Log);
            using var client = bridge.CreateClient();

            var response = await client.GetAsync("/strict");

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal("Missing parameter 'Message'!", (string)JObject.Parse(await response.Content.ReadAsStringAsync())["Error"]);
        }

        [Fact]
        public async Task RouteRequiringAuthentication_RefusesARequestWithAWrongKey()
        {
            using var bridge = new BridgeProcess(Config(authentication:
                @"<Authentication><ApiKeyAuthentication SecretKeyPropertyName=""X-Key"" ReadSecretKeyFrom=""http-header""><SecretKey Value=""right"" /></ApiKeyAuthentication></Authentication>"));
            Assert.True(bridge.WaitUntilListening(), bridge.Log);
            using var client = bridge.CreateClient();
            client.DefaultRequestHeaders.Add("X-Key", "wrong");

            var response = await client.GetAsync("/echo/World");

            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
            Assert.DoesNotContain("Submitting job", bridge.Log);
        }

        [Fact]
        public void ConfigurationFailingItsSchema_StopsTheBridgeBeforeItListens()
        {
            using var bridge = new BridgeProcess(Config(xsdVersion: "2.0"));

            Assert.False(bridge.WaitUntilListening(), bridge.Log);
            Assert.Contains("The 'XSDVersion' attribute is invalid", bridge.Log);
            Assert.Contains("config.xml' is invalid.", bridge.Log);
        }
    }
}
