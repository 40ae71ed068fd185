/*
 * Pairs a model name with ElementTypeInfo entries, each listing element ids of one type.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class UnapprovedElementTypesInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<ElementTypeInfo> UnapprovedElements { get; set; }
    }
}
