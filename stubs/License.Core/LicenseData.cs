// Stand-in for the maker's library GALREVAN.License.Core, which can't be had: the members this project calls.
using System;

namespace GALREVAN.License.Core
{
    /// <summary>
    /// The terms that a licence key carries. ProductCodes is comma-separated.
    /// </summary>
    public class LicenseData
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string ProductCodes { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string MaxUserLimit { get; set; }
        public string IPLimit { get; set; }
    }
}
