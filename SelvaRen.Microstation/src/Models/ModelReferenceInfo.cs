namespace SelvaRen.Microstation.Models
{
    /// <summary>
    /// Represents information about a model and its attachment count.
    /// </summary>
    public class ModelReferenceInfo
    {
        /// <summary>
        /// AttachmentCount counts only direct attachments of the model.
        /// </summary>
        public string ModelName { get; set; }
        public int AttachmentCount { get; set; }
    }
}
