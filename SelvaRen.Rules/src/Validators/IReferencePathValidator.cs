using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferencePathValidator"/>.
    /// </summary>
    public interface IReferencePathValidator
    {
        (bool result, string message) ValidateReferencePaths(IEnumerable<ReferencePathInfo> references, string requiredDriveLetter);
    }
}
