/*
 * STAND-IN for the licence server, which can't be had here. It refuses every product, always:
 * no setting, key, date or variable turns a licence on. Compiled into SelvaRen.Rules
 * (SelvaRen.Rules/SelvaRen.Rules.csproj) and registered by SelvaRenModule.
 */
using SelvaRen.Shared.Enumerations;

namespace SelvaRen.Licensing
{
    public class LicenseCheckerService : ILicenseCheckerService
    {
        public bool IsProductLicensed(ProductName product) => false;
    }
}
