/*
 * Data holder pairing a model name with a sub-unit string.
 */
namespace SelvaRen.Rules.Models
{
    public class ModelSubUnitInfo
    {
        public string ModelName { get; set; }

        public string SubUnit { get; set; }
    }
}
