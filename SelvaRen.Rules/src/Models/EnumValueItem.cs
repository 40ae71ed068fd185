/*
 * Pairs an enum value, held as an object, with the text shown for it.
 */
using SelvaRen.Shared.Helpers;

namespace SelvaRen.Rules.Models
{
    public class EnumValueItem
    {
        public string DisplayText { get; set; }
        public object Value { get; set; }
    }
}
