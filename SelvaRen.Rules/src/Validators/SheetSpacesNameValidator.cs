using SelvaRen.Microstation.Models;
using System.Linq;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// Provides extended logic for validation is unapproved
    /// </summary>
    public class SheetSpacesNameValidator : ISheetSpacesNameValidator
    {
        /// <summary>
        /// Checks if sheet name within model are on approved list
        /// </summary>
        /// <param name="nameInfo"></param>
        /// <returns></returns>
        public (bool Success, string Message) ValidateSheetSpaceNames(SheetSpacesNameInfo nameInfo)
        {
            // The approved-list comparison happens upstream; this only reports on names already
            // flagged as unapproved.
            if (!nameInfo.UnapprovedNames.Any())
            {
                return (true, "All Sheet Space Names are on the approved list.");
            }
            else
            {
                // Names are joined one per line so each unapproved name shows on its own line in
                // the message.
                var unapprovedNames = string.Join("\n", nameInfo.UnapprovedNames);
                return (false, "File contains unapproved Sheet Space Names:\n" + unapprovedNames);
            }
        }
    }
}
