// Stand-in for the maker's library GALREVAN.License.Core, which can't be had: the members this project calls.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GALREVAN.License.Core
{
    /// <summary>
    /// A key is base64 of the data as JSON, a '.', and base64 of its HMAC-SHA256 under the secret.
    /// </summary>
    public class LicenseDataGenerator
    {
        private readonly string _secret;

        public LicenseDataGenerator(string secret)
        {
            _secret = secret;
        }

        public string MakeLicense(LicenseData data)
        {
            var json = JsonSerializer.SerializeToUtf8Bytes(data);
            return Convert.ToBase64String(json) + "." + Sign(_secret, json);
        }

        internal static string Sign(string secret, byte[] json)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(secret), json));
        }
    }
}
