/*
 * Reports models whose number of non-displayed references differs from the expected count. No
 * count is compared here: an empty input passes, while each listed model appears with the names of
 * its non-displayed references. expectedCount appears only in the pass message.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class ReferenceDisplayValidator : IReferenceDisplayValidator, IValidator
    {
        /// <inheritdoc cref="IReferenceDisplayValidator.ValidateNonDisplayedReferences(IEnumerable{ReferenceDisplayInfo}, int)"/>
        public ( bool result, string message ) ValidateNonDisplayedReferences( IEnumerable< ReferenceDisplayInfo > references, int expectedCount )
        {
            var referencesList = references.ToList();
            if ( !referencesList.Any() )
                return ( true, $"Models in file contain {expectedCount} non-displayed references." );

            // Each entry reads "Model: [ref1, ref2]", and the entries are joined with ", ".
            var modelDetails = string.Join(", ", referencesList.Select(reference =>
                $"{reference.ModelName}: [{string.Join(", ", reference.NonDisplayedReferences)}]"));
            return ( false, $"File contains models with incorrect number of non-displayed references attached: {modelDetails}" );
        }
    }
}
