using SelvaRen.Shared.Enumerations;

namespace SelvaRen.Licensing.Configuration
{
    public class LicenseConfiguration : ILicenseConfiguration
    {
        /// <summary>Cloud rule sets are administered under the working-practices product.</summary>
        public ProductName CloudAdminProductId => ProductName.SelvaRenWorkingPractices;
    }
}
