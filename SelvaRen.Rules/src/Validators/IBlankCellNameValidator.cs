using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="BlankCellNameValidator"/>.
    /// </summary>
    public interface IBlankCellNameValidator
    {
        (bool IsValid, string Message, string Details) ValidateBlankCellNames(IEnumerable<BlankCellNameInfo> cellInfo, bool allowBlankNames);
    }
}
