using System;
using System.Text.RegularExpressions;
using Bentley.DgnPlatformNET;

namespace SelvaRen.Shared.Helpers
{
    /// <summary>
    /// The text shown for an enum value: a precision format as a sample number ("0.12" for two
    /// decimal places, "1/8" for eighths), any other value by its name.
    /// </summary>
    public static class EnumDisplayHelper
    {
        public static string GetDisplayText(this Enum value) => GetDisplayText((object)value);

        public static string GetDisplayText(object value)
        {
            if (value is not PrecisionFormat format)
                return value?.ToString();

            var name = format.ToString();
            var places = Regex.Match(name, @"^Decimal(\d+)Places?$");
            if (places.Success)
                return "0." + "123456789".Substring(0, int.Parse(places.Groups[1].Value));

            var fraction = Regex.Match(name, @"^Fractional(\d+)$");
            if (fraction.Success)
                return "1/" + fraction.Groups[1].Value;

            return name switch
            {
                "DecimalWhole" => "0",
                "FractionalWhole" => "1",
                _ => name
            };
        }
    }
}
