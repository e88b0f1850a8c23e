/*
 * Declares the license operations offered to callers. Listing, lookup, save, delete and key
 * generation are scoped by application id and return response models rather than entities, and a
 * license key string can be turned back into LicenseData.
 */
using System;
using System.Threading.Tasks;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.License.Core;
using GALREVAN.LicenseService.Business.Models;
using GALREVAN.LicenseService.Entities;

namespace GALREVAN.LicenseService.Business
{
    public interface ILicenseEntityService
    {
        /// <summary>
        /// Constant message text exposed through the interface to implementations and callers.
        /// </summary>
        public const string Message_NotFound = "NotFound";

        Task<Pagination<LicenseResponseModel>> GetAllAsync(Guid applicationId, LicenseQueryModel queryModel);
        Task<LicenseResponseModel> FindAsync(Guid applicationId, Guid id);
        Task<LicenseResponseModel> SaveAsync(Guid applicationId, LicenseEntity license, Guid actorId);
        Task<LicenseResponseModel> DeleteAsync(Guid applicationId, Guid id, Guid actorId);
        Task<LicenseResponseModel> GenerateKeyAsync(Guid applicationId, Guid id, Guid actorId);
        LicenseData ValidateLicenseKey(string licenseKey);

    }
}
