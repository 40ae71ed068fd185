/*
 * Checks reference snap settings against an expected value. Only models with mismatching
 * references are passed in, so an empty list passes. Otherwise the message gives the expected
 * value as True or False and lists each model with its offending references.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferenceSnapValidator : IReferenceSnapValidator, IValidator
    {
        /// <inheritdoc cref="IReferenceSnapValidator.ValidateReferenceSnap(IEnumerable{ReferenceSnapInfo}, bool)"/>
        public ( bool result, string message ) ValidateReferenceSnap( IEnumerable< ReferenceSnapInfo > references, bool expectedSnapValue )
        {
            var referencesList = references.ToList();
            if ( !referencesList.Any() )
                return ( true, $"All references in all models are set to snap: {expectedSnapValue}" );

            // Each model becomes "Name: [ref1, ref2]", with models joined by ", ".
            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.ReferencesWithIncorrectSnap)}]"));
            return ( false, $"File contains references with incorrect snap value. Should be snap: {expectedSnapValue}. Found in: {modelDetails}" );
        }
    }
}
