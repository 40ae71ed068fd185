/*
 * Holds one reference's name and description, together with the name of the model that owns it.
 */
namespace SelvaRen.Microstation.Models
{
    public class ReferenceDescriptionInfo
    {
        public string Description { get; set; }
        public string ModelName { get; set; }
        public string ReferenceName { get; set; }
    }
}
