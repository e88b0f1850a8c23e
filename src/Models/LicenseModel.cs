/*
 * Defines the list filters read by the repository's GetAllAsync, along with the request and
 * response shapes built on the shared base model.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.LicenseService.Business.Models
{
    public class LicenseQueryModel : Framework.Common.PaginationRequest
    {
        /// <summary>
        /// When left unset this is Guid.Empty, which the repository treats as no partner filter.
        /// </summary>
        public Guid ResPartnerId { get; set; }
        public DateTime? StartTimeFrom { get; set; }
        public DateTime? StartTimeTo { get; set; }
        public DateTime? EndTimeFrom { get; set; }
        public DateTime? EndTimeTo { get; set; }
        public List<string> ProductCodes { get; set; }
    }

    public partial class LicenseRequestModel : LicenseBaseModel
    {
    }

    public class LicenseResponseModel : LicenseBaseModel
    {
        public string Status { get; set; }
    }
}
