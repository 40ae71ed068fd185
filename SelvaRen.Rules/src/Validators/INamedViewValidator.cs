using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="NamedViewValidator"/>.
    /// </summary>
    public interface INamedViewValidator
    {
        (bool result, string message) ValidateNamedViews(IEnumerable<NamedViewInfo> untitledViews, bool allowUntitledViewNames);
    }
}
