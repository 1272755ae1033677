/*
 * Holds the settings of one VPN channel in a lazily created shared instance: callers fill the
 * properties, may ping the server, then CreateVPN writes a one-entry phonebook and dials it with
 * rasdial, and DisconnectFromVPN hangs up that entry by name.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;

namespace ThreeSystems
{
    /// <summary>
    /// VPN通道:检测网络,创建电话簿条目并用rasdial拨号/断开
    /// </summary>
    public class VPN
    {
        private static VPN vpn;
        public string IPToPing { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string VpnServerIP { get; set; }
        public string VPNConnectionName { get; set; }

        public static VPN GetVPN()
        {
            if (vpn == null)
                vpn = new VPN();
            return vpn;
        }

        public bool TestConnection(string ip)
        {
            try
            {
                using (Ping ping = new Ping())
                {
                    // Success needs an echo reply within 1000 ms; a null, empty or unresolvable
                    // address throws and counts as unreachable.
                    return ping.Send(ip, 1000).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool TestConnection()
        {
            return TestConnection(VpnServerIP);
        }

        public bool TestVpnConnection()
        {
            return TestConnection(IPToPing);
        }

        public void CreateVPN()
        {
            string phonebook = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VPN.pbk");
            // The phonebook in the program folder is rewritten on each call and holds only this
            // entry, with VpnServerIP as its phone number.
            File.WriteAllText(phonebook, "[" + VPNConnectionName + "]\r\nMEDIA=rastapi\r\nDEVICE=vpn\r\nPhoneNumber=" + VpnServerIP + "\r\n");
            // User name and password are passed unquoted, so neither may contain a space.
            RasDial("\"" + VPNConnectionName + "\" " + UserName + " " + Password + " /phonebook:\"" + phonebook + "\"");
        }

        public void DisconnectFromVPN()
        {
            RasDial("\"" + VPNConnectionName + "\" /disconnect");
        }

        private static void RasDial(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("rasdial", arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process process = Process.Start(info))
            {
                // Blocks until rasdial exits; its exit code is not read.
                process.WaitForExit();
            }
        }
    }
}
