/*
 * Holds the name recorded for one attachment of a model.
 */
namespace SelvaRen.Microstation.Models
{
    public class AttachmentInfo
    {
        public string Name { get; set; }
    }
}
