using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="NamedViewStructureValidator"/>.
    /// </summary>
    public interface INamedViewStructureValidator
    {
        (bool result, string message) ValidateNamedViewStructureNumbers(IEnumerable<NamedViewStructureInfo> viewsWithInvalidStructure, string structurePattern);
    }
}
