/*
 * Describes one configured rule: which rule, its parameter values, and its severity (Critical by
 * default). It also produces a one-line text form of the parameters for display.
 */
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Helpers;
using SelvaRen.Shared.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Rules.Configuration
{
    public class RuleConfiguration
    {
        public RuleBase RuleType { get; set; }
        public Dictionary<string, object> Parameters { get; set; } = new();
        public FindingSeverity Severity { get; set; } = FindingSeverity.Critical;

        public RuleConfiguration() { }

        /// <summary>
        /// Joins the entries as "key: value" separated by commas. For example, a count of 2 shows
        /// as "Unused Sheets Count: 2".
        /// </summary>
        public string ParametersString => string.Join(", ", Parameters
            .Select(p =>
            {
                var value = p.Value;
                // A string parameter that parses as a PrecisionFormat is shown by its display text
                // instead of the raw name. Enum.TryParse also accepts numeric strings, so "3" is
                // shown this way too.
                if (value is string s && Enum.TryParse(s, out Bentley.DgnPlatformNET.PrecisionFormat precisionFormat))
                    return $"{p.Key}: {precisionFormat.GetDisplayText()}";

                return $"{p.Key}: {value}";
            }));
    }
}
