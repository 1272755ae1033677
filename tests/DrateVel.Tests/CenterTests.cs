/*
 * Exercises the SOAP proxies and the page-script entry points against the stub center's records.
 */
using System.IO;
using ThreeSystems;
using Xunit;

namespace DrateVel.Tests
{
    [Collection("center")]
    public class CenterTests
    {
        [Fact]
        public void TokenServiceAnswersKnownKeyCodeAndEmptyForUnknown()
        {
            WebStarToken.ClientWebService server = new WebStarToken.ClientWebService();
            // A known key code gets its record's answer; an unknown one gets the stub's empty
            // answer.
            Assert.Equal("http://127.0.0.1:18080/,http://127.0.0.1:18080/web/", server.getClientInfo("KEY0001", "<CLIENT_ACCESS_KEY>"));
            Assert.Equal("", server.getClientInfo("KEY9999", "<CLIENT_ACCESS_KEY>"));
        }

        [Fact]
        public void PageScriptsDialTheChannelsOfTheirRecords()
        {
            string dialed = Path.Combine(Path.GetTempPath(), "rasdial.state");
            // Removing the file first means the final check sees only the dials made by this test.
            File.Delete(dialed);
            ServerJsToClient external = new ServerJsToClient();
            VPN vpn = VPN.GetVPN();

            external.Conn12371("TOKEN0001", "SID0001");
            Assert.Equal(new[] { "dy0001", "pw12371", "127.0.0.1", "12371虚拟专网[示例党委]" },
                new[] { vpn.UserName, vpn.Password, vpn.VpnServerIP, vpn.VPNConnectionName });

            // VPN is a single instance, so this second call overwrites the first channel's
            // settings, which the next assertion checks.
            external.ConnCGCQ("TOKEN0001", "SID0001");
            Assert.Equal(new[] { "qg0001", "pwqgcq", "127.0.0.1", "示例群工平台虚拟专网[示例群工]" },
                new[] { vpn.UserName, vpn.Password, vpn.VpnServerIP, vpn.VPNConnectionName });

            // One line per dial, in call order.
            Assert.Equal(new[] { "12371虚拟专网[示例党委]", "示例群工平台虚拟专网[示例群工]" }, File.ReadAllLines(dialed));
        }
    }
}
