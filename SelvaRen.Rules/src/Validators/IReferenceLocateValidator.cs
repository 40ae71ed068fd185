using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferenceLocateValidator"/>.
    /// </summary>
    public interface IReferenceLocateValidator
    {
        (bool result, string message) ValidateReferenceLocate(IEnumerable<ReferenceLocateInfo> references, bool expectedLocateValue);
    }
}
