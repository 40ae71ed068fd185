/*
 * Pairs a model name with the saved reference paths that lack the required drive prefix.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferencePathInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> ReferencesWithIncorrectPath { get; set; }
    }
}
