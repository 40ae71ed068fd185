/*
 * Pairs a model name with the references whose locate setting differs from the expected value.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ReferenceLocateInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<string> ReferencesWithIncorrectLocate { get; set; }
    }
}
