// Stand-in for the maker's licence check (Generate), which can't be had here. It always
// refuses: no key verifies, so the licence gate stays closed. It makes no key.
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using RentaZa.DataBase;

namespace RentaZa.Comman
{
    public static class Generate
    {
        public static event LicenseStatusChanged OnLicenseStatusChanged;

        private static string savedLicense = string.Empty;

        /// <summary>
        /// The key stored in License.json beside the program, or "" when there is none.
        /// </summary>
        public static string LoadLicense()
        {
            try
            {
                string path = Path.Combine(Theams.GetDllPath(), "License.json");
                if (!File.Exists(path))
                    return "";
                LicenseJson json = JsonConvert.DeserializeObject<LicenseJson>(File.ReadAllText(path));
                return json?.LicenseKey ?? "";
            }
            catch (Exception ex)
            {
                ExceptionHandler.handleException(ex);
                return "";
            }
        }

        public static void SaveLicense(string licenseText)
        {
            savedLicense = licenseText ?? string.Empty;
        }

        /// <summary>
        /// Always false: the real check can't run here.
        /// </summary>
        public static bool VerifyLicense(string licenseText)
        {
            OnLicenseStatusChanged?.Invoke(false);
            return false;
        }

        /// <summary>
        /// This machine's identifier: the hardware addresses of its network interfaces.
        /// </summary>
        public static string GetMachineId()
        {
            string[] addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => n.GetPhysicalAddress().ToString())
                .Where(a => a.Length > 0 && a.Trim('0').Length > 0)
                .OrderBy(a => a)
                .ToArray();
            return addresses.Length > 0 ? string.Join("-", addresses) : Environment.MachineName;
        }
    }
}
