/*
 * The product id for cloud administration; LicenseConfiguration returns SelvaRenWorkingPractices.
 */
using SelvaRen.Shared.Enumerations;

namespace SelvaRen.Licensing.Configuration
{
    public interface ILicenseConfiguration
    {
        ProductName CloudAdminProductId { get; }
    }
}
