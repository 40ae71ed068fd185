using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="SheetCountValidator"/>.
    /// </summary>
    public interface ISheetCountValidator
    {
        (bool Success, string Message) ValidateSheetCount(SheetCountInfo sheetCountInfo, int expectedSheetCount);
    }
}
