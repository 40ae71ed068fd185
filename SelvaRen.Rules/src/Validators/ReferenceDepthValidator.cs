/*
 * Reports references nested deeper than the allowed maximum, grouped by model. No depth is
 * compared here: the input already holds only offending models, so an empty list passes and any
 * entry fails.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferenceDepthValidator : IReferenceDepthValidator, IValidator
    {
        /// <inheritdoc cref="IReferenceDepthValidator.ValidateReferenceDepth(IEnumerable{ReferenceDepthInfo}, int)"/>
        public ( bool result, string message ) ValidateReferenceDepth( IEnumerable< ReferenceDepthInfo > references, int maximumDepth )
        {
            var referencesList = references.ToList();
            if ( !referencesList.Any() )
                return ( true, $"All references in the file are at a maximum nested depth of: {maximumDepth}" );

            // Each model contributes "Name: [ref1, ref2]", and the models are joined with ", ".
            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.ReferencesExceedingDepth)}]"));
            return ( false, $"File contains references with incorrect nesting depth. Should be max: {maximumDepth}. Found in: {modelDetails}" );
        }
    }
}
