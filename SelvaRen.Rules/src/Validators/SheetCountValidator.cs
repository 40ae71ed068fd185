using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for same as one validation
    /// </summary>
    public class SheetCountValidator : ISheetCountValidator
    {
        /// <summary>
        /// Checks if number of sheets within model is equal to expected
        /// </summary>
        /// <param name="sheetCountInfo"></param>
        /// <param name="expectedSheetCount"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateSheetCount(SheetCountInfo sheetCountInfo, int expectedSheetCount)
        {
            // Exact equality only: both more and fewer sheets than expected fail, and an expected
            // count of zero passes only for a file with no sheets.
            return sheetCountInfo.ActualSheetCount == expectedSheetCount
                ? (true, $"File contains '{expectedSheetCount}' sheets.")
                : (false, $"File contains {sheetCountInfo.ActualSheetCount} sheet spaces but should have exactly {expectedSheetCount} sheet spaces.");
        }
    }
}
