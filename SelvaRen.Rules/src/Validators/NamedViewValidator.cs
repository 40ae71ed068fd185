/*
 * Reports named views that still carry default 'Untitled' names. The check passes when the list is
 * empty or when allowUntitledViewNames permits such names; otherwise it fails and lists every
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Rules.Validators
{
    public class NamedViewValidator : INamedViewValidator, IValidator
    {
        /// <inheritdoc cref="INamedViewValidator.ValidateNamedViews(IEnumerable{NamedViewInfo}, bool)"/>
        public ( bool result, string message ) ValidateNamedViews( IEnumerable< NamedViewInfo > untitledViews, bool allowUntitledViewNames )
        {
            var untitledViewsList = untitledViews.ToList();
            if ( !untitledViewsList.Any() || allowUntitledViewNames )
            {
                // The message tells a clean file apart from one that passes only because the
                // setting allows untitled names.
                var message = !untitledViewsList.Any()
                    ? "All named views have proper names (not using default 'Untitled' names)."
                    : "Named views using default 'Untitled' names are allowed per configuration.";
                return ( true, message );
            }

            // A null name is joined as an empty string, which leaves an empty slot between commas.
            var viewNames = string.Join(", ", untitledViewsList.Select(view => view.Name ?? ""));
            return ( false, $"File contains {untitledViewsList.Count} named views with default 'Untitled' names: {viewNames}" );
        }
    }
}
