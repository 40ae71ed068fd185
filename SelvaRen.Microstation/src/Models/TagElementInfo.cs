/*
 * Pairs a model name with the TagElement entries (element id and tag name) found in it.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class TagElementInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<TagElement> TagElements { get; set; }
    }
}
