/*
 * Row shape of a stored license, tied to one application by ApplicationId and carrying audit
 * fields and the generated key.
 */
using System;

namespace GALREVAN.LicenseService.Entities
{
    public class LicenseEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }

        /// <summary>
        /// The product codes as JSON text, e.g. ["A","B"].
        /// </summary>
        public string ProductCodes { get; set; }
        public Guid? ResPartnerId { get; set; }
        public string ResPartnerName { get; set; }
        public string Ref { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string MaxUserLimit { get; set; }
        public string IPLimit { get; set; }
        public string LicenseKey { get; set; }
        /// <summary>
        /// Soft-delete flag: deleted rows drop out of listings, but finding one by id still answers
        /// 200 in the API tests.
        /// </summary>
        public bool IsDeleted { get; set; }
        /// <summary>
        /// On insert a given value is kept and a missing one becomes about the current time;
        /// updates leave it as stored.
        /// </summary>
        public DateTime? CreatedOnDate { get; set; }
        public Guid? CreatedByUserId { get; set; }
        public DateTime? LastModifiedOnDate { get; set; }
        public Guid? LastModifiedByUserId { get; set; }
    }
}
