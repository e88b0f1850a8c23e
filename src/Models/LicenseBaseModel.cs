/*
 * Holds the license fields shared by request and response models, matching the entity fields that
 * the repository copies and filters on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace GALREVAN.LicenseService.Business.Models
{
    public class LicenseBaseModel
    {
        public Guid? Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        public virtual string Email { get; set; }
        public virtual DateTime? CreatedOnDate { get; set; }

        /// <summary>
        /// Validation caps the key at 500 characters and Ref at 400; the other strings have no
        /// length limit here.
        /// </summary>
        [StringLength(500)]
        public string LicenseKey { get; set; }
        public List<string> ProductCodes { get; set; }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        // Đối tác
        public Guid? ResPartnerId { get; set; }
        public string ResPartnerName { get; set; }

        [StringLength(400)]
        public string Ref { get; set; }

        /// <summary>
        /// Both limits are strings that default to "*" when a client leaves them out.
        /// </summary>
        public virtual string IPLimit { get; set; } = "*";
        public virtual string MaxUserLimit { get; set; } = "*";
    }
}
