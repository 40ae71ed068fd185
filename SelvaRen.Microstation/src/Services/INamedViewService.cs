/*
 * Named view checks: all named views, the untitled ones, and the views checked against
 * approvedWords, which may be any sequence of strings.
 */
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="NamedViewService"/>.
    /// </summary>
    public interface INamedViewService
    {
        IEnumerable<NamedViewInfo> GetAllNamedViews(ICADFile file);
        IEnumerable<NamedViewInfo> GetUntitledViews(ICADFile file);
        IEnumerable<NamedViewApprovedWordInfo> GetViewsWithInvalidApprovedWords(ICADFile file, IEnumerable<string> approvedWords);
    }
}
