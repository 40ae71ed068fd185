/*
 * Scans the models of a DGN file and returns per-model report records: cells, blank-named cells,
 * elements on the level named Default, element types outside an allowed set, all graphical
 * elements, tags, tag sets and tag values. Each public method requires the ICADFile to be a
 * DgnFileAdapter, opens its path through the injected IDesignFileService, iterates
 * designFile.Models and walks each model's graphical element cache, either in a private scan
 * helper or inline. Some methods keep only normal or only sheet models. Apart from the injected
 * service nothing is shared between calls, and every call opens the file again.
 */
using Bentley.Interop.MicroStationDGN;
using SelvaRen.Microstation.Adapters;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;
using SelvaRen.Microstation.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Microstation.Services
{
    public class ElementService : IElementService
    {
        /// <summary>
        /// The only state the service holds; each public method asks it for the design file again,
        /// so nothing opened by one call is reused by the next.
        /// </summary>
        private readonly IDesignFileService _designFileService;

        public ElementService(IDesignFileService designFileService)
        {
            // Rejects a missing dependency at construction, so the scan methods can call
            // _designFileService without a null check.
            _designFileService = designFileService ?? throw new ArgumentNullException(nameof(designFileService));
        }

        /// <summary>
        /// Lists cell headers and shared cells per normal model; sheet and other model types are
        /// skipped, and a model with no cells gives no record. For example, model A with two cells
        /// and model B with none yield one ModelCellsInfo holding two CellInfo entries.
        /// </summary>
        public IEnumerable<ModelCellsInfo> GetCellsInModels(ICADFile file)
        {
            // Only a DgnFileAdapter carries the FilePath needed to open the file; any other
            // ICADFile implementation gets an ArgumentException naming its runtime type. The same
            // guard opens every public method here.
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            // Opens through OpenDesignFile, the program-access path, rather than the in-session
            // one.
            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var result = new List<ModelCellsInfo>();

            // The foreach casts each entry of the COM Models collection to ModelReference.
            foreach (ModelReference model in designFile.Models)
            {
                if (model.Type == MsdModelType.msdModelTypeNormal)
                {
                    var modelResult = new ModelCellsInfo
                    {
                        ModelName = model.Name
                    };

                    // AddRange needs Cells to be a list as soon as ModelCellsInfo is constructed,
                    // because the initializer above sets only ModelName.
                    modelResult.Cells.AddRange(ScanModelForCells(model));

                    if (modelResult.Cells.Any())
                    {
                        result.Add(modelResult);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the cell listing, no model-type filter applies, so blank-named cells in sheet and
        /// other models are reported too; only models with at least one hit get a
        /// BlankCellNameInfo.
        /// </summary>
        public IEnumerable<BlankCellNameInfo> GetCellsWithBlankNames(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var resultList = new List<BlankCellNameInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var blankNameCells = ScanModelForBlankNameCells(model);

                if (blankNameCells.Any())
                {
                    resultList.Add(new BlankCellNameInfo
                    {
                        ModelName = model.Name,
                        ElementIds = blankNameCells
                    });
                }
            }

            return resultList;
        }

        /// <summary>
        /// Collects IDs of elements whose level is named exactly Default, across every model type,
        /// one ElementInfo per model that has any.
        /// </summary>
        public IEnumerable<ElementInfo> GetElementsOnDefaultLevel(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var resultList = new List<ElementInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var defaultLevelElementIds = ScanModelForDefaultElements(model);

                if (defaultLevelElementIds.Any())
                {
                    resultList.Add(new ElementInfo
                    {
                        ModelName = model.Name,
                        ElementIds = defaultLevelElementIds
                    });
                }
            }

            return resultList;
        }

        /// <summary>
        /// allowedTypes is a combination of ElementType flags; an element is reported when its
        /// mapped flag shares no bit with that combination. Only normal models are scanned, and
        /// models with nothing unapproved are left out.
        /// </summary>
        public IEnumerable<UnapprovedElementTypesInfo> GetElementTypesInNormalModels(ICADFile file, ElementType allowedTypes)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var resultList = new List<UnapprovedElementTypesInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                if (model.Type == MsdModelType.msdModelTypeNormal)
                {
                    var unapprovedElements = ScanModelForElementTypes(model, allowedTypes);

                    if (unapprovedElements.Any())
                    {
                        resultList.Add(new UnapprovedElementTypesInfo
                        {
                            ModelName = model.Name,
                            UnapprovedElements = unapprovedElements
                        });
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Same check as GetElementTypesInNormalModels, applied to sheet models only, so the two
        /// methods can be given different allowed sets.
        /// </summary>
        public IEnumerable<UnapprovedElementTypesInfo> GetElementTypesInSheetModels(ICADFile file, ElementType allowedTypes)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var resultList = new List<UnapprovedElementTypesInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                if (model.Type == MsdModelType.msdModelTypeSheet)
                {
                    var unapprovedElements = ScanModelForElementTypes(model, allowedTypes);

                    if (unapprovedElements.Any())
                    {
                        resultList.Add(new UnapprovedElementTypesInfo
                        {
                            ModelName = model.Name,
                            UnapprovedElements = unapprovedElements
                        });
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Lists every element ID in the graphical cache of each normal model. No emptiness check
        /// is made, so a normal model with no elements still yields a record with an empty list.
        /// </summary>
        public IEnumerable<GraphicalElementInfo> GetGraphicalElementsInModels(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var resultList = new List<GraphicalElementInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                if (model.Type == MsdModelType.msdModelTypeNormal)
                {
                    var graphicalElements = ScanModelForGraphicalElements(model);

                    resultList.Add(new GraphicalElementInfo
                    {
                        ModelName = model.Name,
                        ElementIds = graphicalElements
                    });
                }
            }

            return resultList;
        }

        /// <summary>
        /// Scans every model type for tag elements and returns, per model with at least one tag,
        /// the IDs and tag definition names.
        /// </summary>
        public IEnumerable<TagElementInfo> GetTagElementsInModels(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            DesignFile designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var tagReport = new List<TagElementInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                var tagElements = ScanModelForTags(model);

                if (tagElements.Any())
                {
                    tagReport.Add(new TagElementInfo
                    {
                        ModelName = model.Name,
                        TagElements = tagElements
                    });
                }
            }

            return tagReport;
        }

        /// <summary>
        /// Groups tag element IDs by tag set name within each model, giving one TagSetInfo per
        /// model and set. Names that are null, empty or whitespace are pooled under "No TagSet".
        /// For example, a model holding tags 10 and 12 from set Door and tag 15 with a blank set
        /// name yields two records: Door with [10, 12] and No TagSet with [15].
        /// </summary>
        public IEnumerable<TagSetInfo> GetTagSetsInModels(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            DesignFile designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var tagSetReport = new List<TagSetInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                // Built fresh for each model, so identically named sets in different models stay
                // in separate records.
                var tagSetElements = new Dictionary<string, List<long>>();

                // Only the graphical cache is walked, so control elements are not considered.
                ElementEnumerator elements = model.GraphicalElementCache.Scan();

                while (elements.MoveNext())
                {
                    Element element = elements.Current;

                    if (element is null)
                    {
                        continue;
                    }

                    if (element.Type == MsdElementType.msdElementTypeTag)
                    {
                        // The type code alone is not relied on: an element whose Type says tag but
                        // which does not cast to the interop TagElement is skipped.
                        Bentley.Interop.MicroStationDGN.TagElement tagElement = element as Bentley.Interop.MicroStationDGN.TagElement;
                        if (tagElement is not null)
                        {
                            string tagSetName = string.IsNullOrWhiteSpace(tagElement.TagSetName) ? "No TagSet" : tagElement.TagSetName;

                            // The first sighting of a set name creates its list; later tags append
                            // to it, keeping scan order.
                            if (!tagSetElements.ContainsKey(tagSetName))
                            {
                                tagSetElements[tagSetName] = new List<long>();
                            }

                            tagSetElements[tagSetName].Add(element.ID64);
                        }
                    }
                }

                // Add the model's TagSets to the report
                foreach (var tagSet in tagSetElements)
                {
                    tagSetReport.Add(new TagSetInfo
                    {
                        ModelName = model.Name,
                        TagSetName = tagSet.Key,
                        ElementIds = tagSet.Value
                    });
                }
            }

            return tagSetReport;
        }

        /// <summary>
        /// Returns a flat list with one TagValueInfo per tag element across all models, rather than
        /// grouping per model. A tag with a null Value is recorded as "No Value".
        /// </summary>
        public IEnumerable<TagValueInfo> GetTagValues(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            DesignFile designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            var tagReport = new List<TagValueInfo>();

            foreach (ModelReference model in designFile.Models)
            {
                ElementEnumerator elements = model.GraphicalElementCache.Scan();

                while (elements.MoveNext())
                {
                    Element element = elements.Current;
                    if (element is null)
                    {
                        continue;
                    }

                    // Check if the element is a TagElement
                    if (element.Type == MsdElementType.msdElementTypeTag)
                    {
                        // The pattern match both filters and binds, so a tag-typed element that is
                        // not an interop TagElement is skipped.
                        if (element is Bentley.Interop.MicroStationDGN.TagElement tagElement)
                        {
                            tagReport.Add(new TagValueInfo
                            {
                                ModelName = model.Name,
                                TagName = tagElement.TagDefinitionName,
                                TagValue = tagElement.Value?.ToString() ?? "No Value",
                                ElementId = element.ID64
                            });
                        }
                    }
                }
            }

            return tagReport;
        }

        /// <summary>
        /// Several B-spline element kinds collapse into one Bspline flag, so allowing Bspline
        /// allows all six. Any kind not listed maps to None.
        /// </summary>
        private static ElementType GetElementType(Element element)
        {
            // Maps the interop type code onto the local flag enum, which ScanModelForElementTypes
            // then tests bitwise against allowedTypes. Whether elements mapped to None get
            // reported depends on whether None shares a bit with allowedTypes.
            return element.Type switch
            {
                MsdElementType.msdElementTypeLineString => ElementType.LineString,
                MsdElementType.msdElementTypeLine => ElementType.Line,
                MsdElementType.msdElementTypeEllipse => ElementType.Ellipse,
                MsdElementType.msdElementTypeCellHeader => ElementType.Cell,
                MsdElementType.msdElementTypeDimension => ElementType.Dimension,
                MsdElementType.msdElementTypeText => ElementType.Text,
                MsdElementType.msdElementTypeTextNode => ElementType.TextNode,
                MsdElementType.msdElementTypeShape => ElementType.Shape,
                MsdElementType.msdElementTypeCurve => ElementType.Curve,
                MsdElementType.msdElementTypeArc => ElementType.Arc,
                MsdElementType.msdElementTypeTag => ElementType.Tag,
                MsdElementType.msdElementTypeComplexString => ElementType.ComplexString,
                MsdElementType.msdElementTypeConic => ElementType.Conic,
                MsdElementType.msdElementTypeComplexShape => ElementType.ComplexShape,
                MsdElementType.msdElementTypeSurface => ElementType.Surface,
                MsdElementType.msdElementTypeSolid => ElementType.Solid,
                MsdElementType.msdElementTypeBsplinePole => ElementType.Bspline,
                MsdElementType.msdElementTypeBsplineSurface => ElementType.Bspline,
                MsdElementType.msdElementTypeBsplineBoundary => ElementType.Bspline,
                MsdElementType.msdElementTypeBsplineKnot => ElementType.Bspline,
                MsdElementType.msdElementTypeBsplineWeight => ElementType.Bspline,
                MsdElementType.msdElementTypeBsplineCurve => ElementType.Bspline,
                MsdElementType.msdElementTypeSharedCell => ElementType.SharedCell,
                MsdElementType.msdElementTypeSharedCellDefinition => ElementType.SharedCellDefinition,
                _ => ElementType.None
            };
        }

        /// <summary>
        /// element?.Type is null for a null entry, so the comparison fails and null entries are
        /// skipped without a separate check. A name that is null, empty or only whitespace counts
        /// as blank.
        /// </summary>
        private static List<long> ScanModelForBlankNameCells(ModelReference model)
        {
            var blankNameCellIds = new List<long>();
            ElementEnumerator graphicalElements = model.GraphicalElementCache.Scan();

            while (graphicalElements.MoveNext())
            {
                Element element = graphicalElements.Current;
                if ((element?.Type == MsdElementType.msdElementTypeCellHeader || element?.Type == MsdElementType.msdElementTypeSharedCell)
                    && element is CellElement cellElement
                    && string.IsNullOrWhiteSpace(cellElement.Name))
                {
                    blankNameCellIds.Add(element.ID64);
                }
            }

            return blankNameCellIds;
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a null or empty name becomes "Unnamed Cell" while a
        /// whitespace-only name is kept as is, even though ScanModelForBlankNameCells counts that
        /// same cell as blank.
        /// </summary>
        private static List<CellInfo> ScanModelForCells(ModelReference model)
        {
            var cellIds = new List<CellInfo>();
            ElementEnumerator graphicalElements = model.GraphicalElementCache.Scan();

            while (graphicalElements.MoveNext())
            {
                Element element = graphicalElements.Current;
                if ((element?.Type == MsdElementType.msdElementTypeCellHeader || element?.Type == MsdElementType.msdElementTypeSharedCell)
                    && element is CellElement cellElement)
                {
                    cellIds.Add(new CellInfo
                    {
                        ModelName = model.Name,
                        CellName = string.IsNullOrEmpty(cellElement.Name) ? "Unnamed Cell" : cellElement.Name,
                        ElementId = element.ID64
                    });
                }
            }

            return cellIds;
        }

        /// <summary>
        /// Elements with no Level are skipped by the null check; the name test is ordinal and
        /// case-sensitive, so a level called default is not matched.
        /// </summary>
        private static List<long> ScanModelForDefaultElements(ModelReference model)
        {
            var defaultLevelElements = new List<long>();
            ElementEnumerator graphicalElements = model.GraphicalElementCache.Scan();

            while (graphicalElements.MoveNext())
            {
                Element element = graphicalElements.Current;
                if (element?.Level is not null && element.Level.Name == "Default")
                {
                    defaultLevelElements.Add(element.ID64);
                }
            }

            return defaultLevelElements;
        }

        private static List<ElementTypeInfo> ScanModelForElementTypes(ModelReference model, ElementType allowedTypes)
        {
            // Check which element types are found in the model
            var unapprovedElements = new Dictionary<ElementType, List<long>>();
            ElementEnumerator graphicalElements = model.GraphicalElementCache.Scan();

            while (graphicalElements.MoveNext())
            {
                Element element = graphicalElements.Current;
                // Null entries are skipped before GetElementType reads their Type.
                if (element is null)
                {
                    continue;
                }

                ElementType type = GetElementType(element);
                // A zero intersection means none of the element's flag bits is allowed; any
                // overlap counts as approved.
                if ((type & allowedTypes) == 0)
                {
                    if (!unapprovedElements.ContainsKey(type))
                    {
                        unapprovedElements[type] = new List<long>();
                    }
                    unapprovedElements[type].Add(element.ID64);
                }
            }

            // Convert dictionary to list of ElementTypeInfo
            return unapprovedElements.Select(kvp => new ElementTypeInfo
            {
                ModelName = model.Name,
                ElementType = kvp.Key,
                ElementIds = kvp.Value
            }).ToList();
        }

        /// <summary>
        /// No filtering by type, level or name: every element the graphical cache yields is listed,
        /// in scan order.
        /// </summary>
        private static List<long> ScanModelForGraphicalElements(ModelReference model)
        {
            var graphicalElementIds = new List<long>();
            ElementEnumerator graphicalElements = model.GraphicalElementCache.Scan();

            while (graphicalElements.MoveNext())
            {
                Element element = graphicalElements.Current;

                // Unlike the other scans, this does not guard against a null element, so a null
                // entry throws here.
                graphicalElementIds.Add(element.ID64);
            }

            return graphicalElementIds;
        }

        /// <summary>
        /// Records only the element ID and tag definition name; the tag value is read by
        /// GetTagValues instead.
        /// </summary>
        private static List<Models.TagElement> ScanModelForTags(ModelReference model)
        {
            var tagElements = new List<Models.TagElement>();
            ElementEnumerator graphicalElements = model.GraphicalElementCache.Scan();

            while (graphicalElements.MoveNext())
            {
                Element element = graphicalElements.Current;

                // Check if the element is a TagElement
                if (element?.Type == MsdElementType.msdElementTypeTag)
                {
                    // Same pattern-match guard as in GetTagValues: tag-typed elements that are not
                    // interop TagElements are skipped.
                    if (element is Bentley.Interop.MicroStationDGN.TagElement tag)
                    {
                        tagElements.Add(new Models.TagElement
                        {
                            ElementId = element.ID64,
                            TagName = tag.TagDefinitionName,
                        });
                    }
                }
            }

            return tagElements;
        }
    }
}
