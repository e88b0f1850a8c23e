using System.ComponentModel.DataAnnotations;

namespace GALREVAN.LicenseService.Business.Models
{
    /// <summary>
    /// Declares no members of its own; all fields come from LicenseBaseModel.
    /// </summary>
    public partial class LicenseRequestModel: LicenseBaseModel
    {
    }
}
