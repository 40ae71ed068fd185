/*
 * Lists the actual level names missing from the approved list, sorted; the check passes only when
 * that list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Validates levels in the model
    /// </summary>
    public class LevelValidator : ILevelValidator
    {
        /// <inheritdoc />
        public (bool IsValid, IEnumerable<string> UnapprovedLevels) ValidateLevels(
            IEnumerable<string> actualLevels,
            IEnumerable<string> approvedLevels)
        {
            // Duplicates in actualLevels stay in the result, and matching uses default
            // case-sensitive string equality.
            var unapprovedLevels = actualLevels.Where(level => !approvedLevels.Contains(level))
                .OrderBy(level => level).ToList();

            return (!unapprovedLevels.Any(), unapprovedLevels);
        }
    }
}
