/*
 * Pairs a model name with the PrecisionFormat value from DgnPlatformNET.
 */
using Bentley.DgnPlatformNET;

namespace SelvaRen.Microstation.Models
{
    public class ModelAccuracyInfo
    {
        public string ModelName { get; set; }
        public PrecisionFormat PrecisionFormat { get; set; }
    }
}
