/*
 * Holds the name of one named view.
 */
namespace SelvaRen.Microstation.Models
{
    public class NamedViewInfo
    {
        public string Name { get; set; }
    }
}
