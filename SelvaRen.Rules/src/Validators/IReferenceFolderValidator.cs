using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferenceFolderValidator"/>.
    /// </summary>
    public interface IReferenceFolderValidator
    {
        (bool result, string message) ValidateReferenceFolders(IEnumerable<ReferenceFolderInfo> references, string requiredFolder);
    }
}
