/*
 * Serves an application's license records over HTTP under api/v1 by passing each request to the
 * entity service. Reads and writes take the application id from the route, and writes also pass
 * the acting user's id. A save first turns the request body into an entity through the model
 * factory. Find, delete and key generation answer 404 with the service's not-found message when
 * the service returns null. Key validation needs no application id, runs synchronously and maps
 * the key's data back to a response model through the factory.
 */
using GALREVAN.LicenseService.Business;
using GALREVAN.LicenseService.Business.ModelFactories;
using GALREVAN.LicenseService.Business.Models;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace GALREVAN.LicenseService.Controllers
{
    /// <summary>
    /// The acting user's id comes from the X-User-Id header, which stands in for sign-in.
    /// </summary>
    [ApiController]
    [Route("api/v1")]
    public class LicenseController : ControllerBase
    {
        private readonly ILicenseEntityService _licenseEntityService;
        private readonly ILicenseModelFactory _licenseModelFactory;

        public LicenseController(ILicenseEntityService licenseEntityService, ILicenseModelFactory licenseModelFactory)
        {
            _licenseEntityService = licenseEntityService;
            _licenseModelFactory = licenseModelFactory;
        }

        /// <summary>
        /// Paging, sorting and search options bind from the query string, for example
        /// ?FullTextSearch=Bet; an empty query still returns a page, and the tests see page size 20
        /// and page 1 filled in.
        /// </summary>
        [HttpGet("applications/{applicationId}/licenses")]
        public async Task<IActionResult> GetAllAsync(Guid applicationId, [FromQuery] LicenseQueryModel queryModel)
        {
            return Ok(await _licenseEntityService.GetAllAsync(applicationId, queryModel));
        }

        [HttpGet("applications/{applicationId}/licenses/{id}")]
        public async Task<IActionResult> FindAsync(Guid applicationId, Guid id)
        {
            var result = await _licenseEntityService.FindAsync(applicationId, id);
            return result == null ? NotFound(ILicenseEntityService.Message_NotFound) : Ok(result);
        }

        /// <summary>
        /// An entity whose Id is already stored is updated rather than inserted; the tests show
        /// that an update keeps the stored key and creation fields.
        /// </summary>
        [HttpPost("applications/{applicationId}/licenses")]
        public async Task<IActionResult> SaveAsync(Guid applicationId, LicenseRequestModel model, [FromHeader(Name = "X-User-Id")] Guid actorId)
        {
            var license = _licenseModelFactory.ConvertToEntity(model);
            return Ok(await _licenseEntityService.SaveAsync(applicationId, license, actorId));
        }

        [HttpDelete("applications/{applicationId}/licenses/{id}")]
        public async Task<IActionResult> DeleteAsync(Guid applicationId, Guid id, [FromHeader(Name = "X-User-Id")] Guid actorId)
        {
            var result = await _licenseEntityService.DeleteAsync(applicationId, id, actorId);
            return result == null ? NotFound(ILicenseEntityService.Message_NotFound) : Ok(result);
        }

        [HttpPost("applications/{applicationId}/licenses/{id}/key")]
        public async Task<IActionResult> GenerateKeyAsync(Guid applicationId, Guid id, [FromHeader(Name = "X-User-Id")] Guid actorId)
        {
            var result = await _licenseEntityService.GenerateKeyAsync(applicationId, id, actorId);
            return result == null ? NotFound(ILicenseEntityService.Message_NotFound) : Ok(result);
        }

        /// <summary>
        /// The key is read from the query string, so callers must escape its '+', '/' and '='
        /// characters; when the service returns null the answer is a 400 with no body.
        /// </summary>
        [HttpGet("licenses/validate")]
        public IActionResult ValidateLicenseKey(string licenseKey)
        {
            var licenseData = _licenseEntityService.ValidateLicenseKey(licenseKey);
            return licenseData == null ? BadRequest() : Ok(_licenseModelFactory.Create(licenseData));
        }
    }
}
