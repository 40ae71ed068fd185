/*
 * Pairs a model name with the description text reported for it.
 */
namespace SelvaRen.Microstation.Models
{
    public class ModelDescriptionInfo
    {
        public string Description { get; set; }
        public string ModelName { get; set; }
    }
}
