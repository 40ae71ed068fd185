using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="UnusedSheetsValidator"/>.
    /// </summary>
    public interface IUnusedSheetsValidator
    {
        (bool Success, string Message) ValidateUnusedSheets(UnusedSheetsInfo sheetsInfo, int expectedUnusedCount);
    }
}
