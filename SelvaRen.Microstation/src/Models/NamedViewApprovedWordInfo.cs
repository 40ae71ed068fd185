/*
 * Holds a named view's name, an approved-word count and the list of words it contains. That list
 * starts empty.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class NamedViewApprovedWordInfo
    {
        public string Name { get; set; }
        public int ApprovedWordCount { get; set; }
        public List<string> ContainedApprovedWords { get; set; } = new List<string>();
    }
}
