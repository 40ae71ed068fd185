/*
 * Turns the blank-named cells already found in a file into a pass or fail result. It fails only
 * when such cells exist and blank names are not allowed.
 */
using SelvaRen.Microstation.Models;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates blank cell names in the model
    /// </summary>
    public class BlankCellNameValidator : IBlankCellNameValidator
    {
        /// <inheritdoc />
        public (bool IsValid, string Message, string Details) ValidateBlankCellNames(
            IEnumerable<BlankCellNameInfo> cellInfo,
            bool allowBlankNames)
        {
            var cellInfoList = cellInfo.ToList();
            // The allow flag wins over the data: when allowBlankNames is true the check passes
            // even if cells were found, and the message says so.
            if (!cellInfoList.Any() || allowBlankNames)
            {
                var message = allowBlankNames
                    ? "Blank cell names are allowed."
                    : "No cells with blank names found in any models.";
                return (true, message, "N/A");
            }

            var details = string.Join(", ",
                cellInfoList.Select(info =>
                    $"{info.ModelName}: [{string.Join(", ", info.ElementIds)}]"));

            // The count is the total of element ids over all models, not the number of models; two
            // models with 3 and 2 ids report 5 cells.
            return (false, $"Found {cellInfoList.Sum(x => x.ElementIds.Count)} cells with blank names when they are not allowed.", details);
        }
    }
}
