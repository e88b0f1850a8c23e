/*
 * Exposes license operations as response models: each method calls the repository and passes the
 * resulting entity or page through the model factory. GenerateKeyAsync chains a lookup, key
 * creation by the generator and a repository save. ValidateLicenseKey only asks the validator and
 * touches no stored data.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.License.Core;
using GALREVAN.LicenseService.Business.Models;
using GALREVAN.LicenseService.Business.ModelFactories;
using GALREVAN.LicenseService.Entities;
using System;
using System.Threading.Tasks;

namespace GALREVAN.LicenseService.Business
{
    public class LicenseEntityService : ILicenseEntityService
    {
        private readonly ILicenseModelFactory _licenseModelFactory;
        private readonly ILicenseEntityRepository _licenseEntityRepository;

        private readonly LicenseDataGenerator _licenseDataGenerator;
        private readonly LicenseDataValidator _licenseDataValidator;

        public LicenseEntityService(ILicenseEntityRepository licenseEntityRepository,
            LicenseDataValidator licenseDataValidator,
            LicenseDataGenerator licenseDataGenerator,
            ILicenseModelFactory licenseModelFactory)
        {
            _licenseEntityRepository = licenseEntityRepository;

            _licenseDataValidator = licenseDataValidator;
            _licenseDataGenerator = licenseDataGenerator;

            _licenseModelFactory = licenseModelFactory;
        }

        public virtual async Task<Pagination<LicenseResponseModel>> GetAllAsync(Guid applicationId, LicenseQueryModel queryModel)
        {
            var licensePage = await _licenseEntityRepository.GetAllAsync(applicationId, queryModel);
            // The repository has already applied filters and paging defaults, and the factory
            // converts the page as a whole.
            return _licenseModelFactory.Create(licensePage);
        }

        public virtual async Task<LicenseResponseModel> FindAsync(Guid applicationId, Guid id)
        {
            var license = await _licenseEntityRepository.FindAsync(applicationId, id);
            // A missing license reaches the factory as null, so the result then depends on the
            // factory.
            return _licenseModelFactory.Create(license);
        }

        public virtual async Task<LicenseResponseModel> SaveAsync(Guid applicationId, LicenseEntity license, Guid actorId)
        {
            var licenseSaved = await _licenseEntityRepository.SaveAsync(applicationId, license, actorId);
            return _licenseModelFactory.Create(licenseSaved);
        }

        public virtual async Task<LicenseResponseModel> DeleteAsync(Guid applicationId, Guid id, Guid actorId)
        {
            var license = await _licenseEntityRepository.DeleteAsync(applicationId, id, actorId);
            return _licenseModelFactory.Create(license);
        }

        public virtual async Task<LicenseResponseModel> GenerateKeyAsync(Guid applicationId, Guid id, Guid actorId)
        {
            var entity = await _licenseEntityRepository.FindAsync(applicationId, id);
            // An unknown id returns null here without calling the factory, unlike FindAsync.
            if (entity == null) return null;

            // generate license key
            var licenseData = _licenseModelFactory.ConvertToLicenseData(entity);
            // The key is derived from the entity's current field values through the factory's
            // LicenseData conversion, so later edits to those fields leave the stored key
            // unchanged until this method runs again.
            var licenseKey = _licenseDataGenerator.MakeLicense(licenseData);
            entity.LicenseKey = licenseKey;

            // The row was just found, so SaveAsync takes its update path, which also stamps
            // actorId and the current UTC time as the last modification.
            var licenseSaved = await _licenseEntityRepository.SaveAsync(applicationId, entity, actorId);
            return _licenseModelFactory.Create(licenseSaved);
        }

        public LicenseData ValidateLicenseKey(string licenseKey)
        {
            // The key is only read by the validator and is not compared with any stored row.
            return _licenseDataValidator.GetLicenseData(licenseKey);
        }
    }
}
