/*
 * Declares storage operations on license entities, each scoped by an application id; saving and
 * deleting also take the acting user's id and return a LicenseEntity.
 */
using System.Threading.Tasks;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.LicenseService.Entities;
using GALREVAN.LicenseService.Business.Models;
using System;

namespace GALREVAN.LicenseService.Business
{
    public interface ILicenseEntityRepository
    {
        Task<Pagination<LicenseEntity>> GetAllAsync(Guid applicationId,LicenseQueryModel queryModel);
        Task<LicenseEntity> FindAsync(Guid applicationId, Guid id);
        Task<LicenseEntity> SaveAsync(Guid applicationId, LicenseEntity license, Guid actorId);
        Task<LicenseEntity> DeleteAsync(Guid applicationId, Guid id, Guid actorId);
    }
}
