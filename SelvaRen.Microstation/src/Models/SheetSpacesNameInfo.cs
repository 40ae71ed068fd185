/*
 * Holds a read-only list of sheet space names reported as unapproved.
 */
using System.Collections.Generic;

namespace SelvaRen.Microstation.Models
{
    public class SheetSpacesNameInfo
    {
        public IReadOnlyList<string> UnapprovedNames { get; set; }
    }
}
