/*
 * Declares the element checks run on a design file. Every method takes an ICADFile and returns a
 * sequence of info records. The two element-type checks also take an ElementType of allowed types:
 * one check covers normal models and the other covers sheet models.
 */
using System.Collections.Generic;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models.Enums;
using SelvaRen.Microstation.Models;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="ElementService"/>.
    /// </summary>
    public interface IElementService
    {
        IEnumerable<ModelCellsInfo> GetCellsInModels(ICADFile file);
        IEnumerable<BlankCellNameInfo> GetCellsWithBlankNames(ICADFile file);
        IEnumerable<ElementInfo> GetElementsOnDefaultLevel(ICADFile file);
        /// <summary>
        /// allowedTypes is passed on each call, so normal and sheet models can be checked against
        /// different sets of types.
        /// </summary>
        IEnumerable<UnapprovedElementTypesInfo> GetElementTypesInNormalModels(ICADFile file, ElementType allowedTypes);
        IEnumerable<UnapprovedElementTypesInfo> GetElementTypesInSheetModels(ICADFile file, ElementType allowedTypes);
        IEnumerable<GraphicalElementInfo> GetGraphicalElementsInModels(ICADFile file);
        IEnumerable<TagElementInfo> GetTagElementsInModels(ICADFile file);
        IEnumerable<TagSetInfo> GetTagSetsInModels(ICADFile file);
        IEnumerable<TagValueInfo> GetTagValues(ICADFile file);
    }
}
