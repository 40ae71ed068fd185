using SelvaRen.Microstation.Models;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for validation that there are no unused sheet spaces
    /// </summary>
    public class UnusedSheetsValidator : IUnusedSheetsValidator
    {
        /// <summary>
        /// Checks is unused sheet spaces within modele is equal to expected
        /// </summary>
        /// <param name="sheetsInfo"></param>
        /// <param name="expectedUnusedCount"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateUnusedSheets(UnusedSheetsInfo sheetsInfo, int expectedUnusedCount)
        {
            // Exact match required; a file with fewer unused sheets than expected fails too.
            if (sheetsInfo.UnusedSheetCount == expectedUnusedCount)
            {
                return (true, $"{sheetsInfo.UnusedSheetCount} Sheets in file contain no graphical element(s).");
            }
            else
            {
                // Names are listed only on failure, comma-separated.
                var unusedSheetNames = string.Join(", ", sheetsInfo.UnusedSheetNames);
                return (false, $"File contains {sheetsInfo.UnusedSheetCount} sheets with no graphical elements there should be {expectedUnusedCount}. They are: {unusedSheetNames}");
            }
        }
    }
}
