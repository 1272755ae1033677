// Stand-in for System.Management (WMI), whose Mono build throws NotImplementedException.
// Only what DrateVel calls: a Win32_USBHub query lists the USB devices this machine really has,
// read from /sys/bus/usb/devices; any other query finds nothing.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementPath
    {
        public string RelativePath { get; set; }
    }

    public class ManagementObject
    {
        public ManagementPath Path { get; } = new ManagementPath();
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private const string UsbDevices = "/sys/bus/usb/devices";
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        /// <summary>
        /// Returns a List, where the real searcher returns a ManagementObjectCollection from WMI.
        /// </summary>
        public List<ManagementObject> Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            if (query.IndexOf("Win32_USBHub", StringComparison.OrdinalIgnoreCase) < 0 || !Directory.Exists(UsbDevices))
                return found;
            foreach (string device in Directory.GetDirectories(UsbDevices))
            {
                string vendor = Read(device, "idVendor");
                if (vendor == null)
                    continue;
                string serial = Read(device, "serial") ?? System.IO.Path.GetFileName(device);
                ManagementObject mo = new ManagementObject();
                mo.Path.RelativePath = "Win32_USBHub.DeviceID=\"USB\\\\VID_" + vendor.ToUpper() + "&PID_" + Read(device, "idProduct").ToUpper() + "\\\\" + serial + "\"";
                found.Add(mo);
            }
            return found;
        }

        private static string Read(string device, string name)
        {
            string file = System.IO.Path.Combine(device, name);
            return File.Exists(file) ? File.ReadAllText(file).Trim() : null;
        }

        /// <summary>
        /// Does nothing, whereas the real searcher releases its WMI resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
