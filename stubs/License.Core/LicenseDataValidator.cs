// Stand-in for the maker's library GALREVAN.License.Core, which can't be had: the members this project calls.
using System;
using System.Text.Json;

namespace GALREVAN.License.Core
{
    public class LicenseDataValidator
    {
        private readonly string _secret;

        public LicenseDataValidator(string secret)
        {
            _secret = secret;
        }

        /// <summary>
        /// The data of a key made by LicenseDataGenerator under the same secret; null for any other key.
        /// </summary>
        public LicenseData GetLicenseData(string licenseKey)
        {
            var parts = (licenseKey ?? string.Empty).Split('.');
            if (parts.Length != 2) return null;
            try
            {
                var json = Convert.FromBase64String(parts[0]);
                return LicenseDataGenerator.Sign(_secret, json) == parts[1] ? JsonSerializer.Deserialize<LicenseData>(json) : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
