using System.Collections.Generic;
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Models.Enums;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="ElementTypeValidator"/>.
    /// </summary>
    public interface IElementTypeValidator
    {
        (bool IsValid, string Message, string Details) ValidateElementTypes(IEnumerable<UnapprovedElementTypesInfo> elementTypeInfos, ElementType allowedTypes);
    }
}
