using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ReferencePropertyValidator"/>.
    /// </summary>
    public interface IReferencePropertyValidator
    {
        (bool result, string message) ValidateReferenceProperty(IEnumerable<ReferencePropertyInfo> references, bool allowBlankValue, string propertyName);
    }
}
