/*
 * Defines the contract every check follows: a display name, parameters to read and write, a
 * severity, and a Validate step that yields one finding per file.
 */
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using System.Collections.Generic;

namespace SelvaRen.Rules.Models
{
    public abstract class RuleBase
    {
        public abstract string Name { get; }
        /// <summary>
        /// Every rule reports as Critical until SetParameters assigns the configured severity.
        /// </summary>
        protected FindingSeverity Severity { get; set; } = FindingSeverity.Critical;
        public abstract Dictionary<string, object> GetParameters();

        public abstract void SetParameters(Dictionary<string, object> parameters, FindingSeverity severity);
        public abstract ReportFinding Validate(ICADFile file);
        /// <summary>
        /// Equality depends only on the runtime class. Two instances of the same rule with
        /// different parameters compare equal, so a lookup such as List.Contains matches any
        /// instance of that class.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Check if the compared object is of the same type
            if (obj is not RuleBase other)
                return false;

            // Simple type-based comparison
            return GetType() == other.GetType();
        }
    }
}
