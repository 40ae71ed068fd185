using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="DefaultElementValidator"/>.
    /// </summary>
    public interface IDefaultElementValidator
    {
        (bool IsValid, string Message, string Details) ValidateDefaultElements(IEnumerable<ElementInfo> elements, int expectedCount);
    }
}
