/*
 * Holds a tag set name, the model name, and the ids of the elements that carry the set.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class TagSetInfo
    {
        public IReadOnlyList<long> ElementIds { get; set; }
        public string ModelName { get; set; }
        public string TagSetName { get; set; }
    }
}
