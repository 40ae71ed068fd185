/*
 * Pairs a named view's id and name with a StructureValidationIssue. The issue is None, Missing or
 * InvalidPattern, and None is the enum's default value.
 */
namespace SelvaRen.Microstation.Models
{
    public class NamedViewStructureInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public StructureValidationIssue ValidationIssue { get; set; }
    }

    public enum StructureValidationIssue
    {
        None,
        Missing,
        InvalidPattern
    }
}
