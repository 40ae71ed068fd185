using SelvaRen.Microstation.Models.Enums;
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    /// <summary>
    /// Represents information about element types within a model.
    /// </summary>
    public class ElementTypeInfo
    {
        /// <summary>
        /// Gets or sets the list of element IDs.
        /// </summary>
        public IReadOnlyList<long> ElementIds { get; set; }

        /// <summary>
        /// Gets or sets the element type.
        /// </summary>
        public ElementType ElementType { get; set; }

        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        public string ModelName { get; set; }
    }
}
