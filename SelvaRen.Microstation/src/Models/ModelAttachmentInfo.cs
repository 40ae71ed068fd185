/*
 * Groups the AttachmentInfo entries of one model under that model's name.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class ModelAttachmentInfo
    {
        public string ModelName { get; set; }
        public IReadOnlyList<AttachmentInfo> Attachments { get; set; }
    }
}
