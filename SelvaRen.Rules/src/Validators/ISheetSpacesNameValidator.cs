using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="SheetSpacesNameValidator"/>.
    /// </summary>
    public interface ISheetSpacesNameValidator
    {
        (bool Success, string Message) ValidateSheetSpaceNames(SheetSpacesNameInfo nameInfo);
    }
}
