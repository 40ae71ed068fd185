/*
 * Reports references whose named property is blank, grouped by model; propertyName is used only to
 * word the messages. The check passes when nothing was flagged or when allowBlankValue is set.
 * Otherwise it fails and lists each model's reference names.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferencePropertyValidator : IReferencePropertyValidator, IValidator
    {
        /// <inheritdoc cref="IReferencePropertyValidator.ValidateReferenceProperty(IEnumerable{ReferencePropertyInfo}, bool, string)"/>
        public ( bool result, string message ) ValidateReferenceProperty( IEnumerable< ReferencePropertyInfo > references, bool allowBlankValue, string propertyName )
        {
            var referencesList = references.ToList();
            if ( !referencesList.Any() || allowBlankValue )
            {
                // Here the setting picks the message, so the "allowed" text appears even for an
                // empty list when it is on. For example, propertyName "Description" gives "Blank
                // reference Descriptions are allowed."
                var message = allowBlankValue
                    ? $"Blank reference {propertyName}s are allowed."
                    : $"No references with blank {propertyName}s found.";
                return ( true, message );
            }

            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.ReferenceNames)}]"));
            return ( false, $"Found references with blank {propertyName}s when they are not allowed. Found in: {modelDetails}" );
        }
    }
}
