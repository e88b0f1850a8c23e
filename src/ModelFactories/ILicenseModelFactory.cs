/*
 * Declares conversions among the license entity, the request and response models and core
 * LicenseData, including turning a page of entities into a page of response models.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.License.Core;
using GALREVAN.LicenseService.Entities;
using GALREVAN.LicenseService.Business.Models;

namespace GALREVAN.LicenseService.Business.ModelFactories
{
    public interface ILicenseModelFactory
    {
        LicenseResponseModel Create(LicenseEntity license);
        LicenseResponseModel Create(LicenseData license);
        Pagination<LicenseResponseModel> Create(Pagination<LicenseEntity> licensePage);
        LicenseEntity ConvertToEntity(LicenseRequestModel model);

        LicenseData ConvertToLicenseData(LicenseEntity entity);
        LicenseData ConvertToLicenseData(LicenseRequestModel model);
    }
}
