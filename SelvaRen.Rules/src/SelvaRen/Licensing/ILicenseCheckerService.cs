/*
 * Answers true or false for whether a ProductName is licensed.
 */
using SelvaRen.Shared.Enumerations;

namespace SelvaRen.Licensing
{
    public interface ILicenseCheckerService
    {
        bool IsProductLicensed(ProductName product);
    }
}
