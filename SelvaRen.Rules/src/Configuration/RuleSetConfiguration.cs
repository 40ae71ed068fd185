using System.Collections.Generic;
using SelvaRen.Rules.Models.Enums;

namespace SelvaRen.Rules.Configuration
{
    /// <summary>
    /// A rule set as it is saved: its name, description and configured rules, and where it is kept.
    /// </summary>
    public class RuleSetConfiguration
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<RuleConfiguration> Rules { get; set; } = [];
        public RuleSetSource Source { get; set; }
        public int? CloudId { get; set; }
    }
}
