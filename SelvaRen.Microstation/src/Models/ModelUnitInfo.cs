/*
 * Pairs a model name with the master unit text reported for it.
 */
namespace SelvaRen.Microstation.Models
{
    public class ModelUnitInfo
    {
        public string MasterUnit { get; set; }
        public string ModelName { get; set; }
    }
}
