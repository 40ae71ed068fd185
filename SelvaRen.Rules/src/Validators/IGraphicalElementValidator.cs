using System.Collections.Generic;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    /// <summary>
    /// The check of <see cref="GraphicalElementValidator"/>.
    /// </summary>
    public interface IGraphicalElementValidator
    {
        (bool IsValid, string Message, string Details) ValidateGraphicalElements(IEnumerable<GraphicalElementInfo> elements, int expectedCount);
    }
}
