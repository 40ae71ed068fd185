/*
 * STAND-IN for MicroStation's COM interop API (Bentley.Interop.MicroStationDGN): only the members
 * the project calls, answered from a design file in the stand-in JSON format (DesignFileData.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bentley.StandIn;

namespace Bentley.Interop.MicroStationDGN
{
    public enum MsdV7Action
    {
        msdV7ActionAskUser
    }

    public enum MsdModelType
    {
        msdModelTypeNormal,
        msdModelTypeSheet
    }

    public enum MsdElementType
    {
        msdElementTypeNone,
        msdElementTypeCellHeader,
        msdElementTypeLine,
        msdElementTypeLineString,
        msdElementTypeShape,
        msdElementTypeTextNode,
        msdElementTypeCurve,
        msdElementTypeComplexString,
        msdElementTypeConic,
        msdElementTypeComplexShape,
        msdElementTypeEllipse,
        msdElementTypeArc,
        msdElementTypeText,
        msdElementTypeSurface,
        msdElementTypeSolid,
        msdElementTypeBsplinePole,
        msdElementTypeBsplineSurface,
        msdElementTypeBsplineBoundary,
        msdElementTypeBsplineKnot,
        msdElementTypeBsplineWeight,
        msdElementTypeBsplineCurve,
        msdElementTypeDimension,
        msdElementTypeSharedCellDefinition,
        msdElementTypeSharedCell,
        msdElementTypeTag
    }

    public class Application
    {
        private DesignFileData _lastOpened;

        /// <summary>Answers for the design file this application opened last.</summary>
        public bool IsCellLibraryAttached => _lastOpened?.CellLibraryAttached ?? false;

        /// <summary>
        /// The action and readOnly arguments are ignored, and both open methods do the same load.
        /// In MicroStation, OpenDesignFile makes the file the active design file and
        /// OpenDesignFileForProgram does not.
        /// </summary>
        public DesignFile OpenDesignFile(string path, bool readOnly, MsdV7Action action) => OpenDesignFileForProgram(path, readOnly);

        public DesignFile OpenDesignFileForProgram(string path, bool readOnly)
        {
            _lastOpened = DesignFileData.Load(path);
            return new DesignFile(_lastOpened);
        }
    }

    public class DesignFile
    {
        private readonly DesignFileData _data;

        internal DesignFile(DesignFileData data)
        {
            _data = data;
            Models = new ModelReferences(data.Models.Select(m => new ModelReference(data, m)).ToList());
            Levels = new Levels(data.Levels.Select(l => new Level(l, data.IsLevelInUse(l))).ToList());
        }

        public ModelReferences Models { get; }
        public Levels Levels { get; }

        public ColorTable ExtractColorTable() => new ColorTable { Name = _data.ColorTable ?? "" };
    }

    public class ColorTable
    {
        public string Name { get; set; }
    }

    public class ModelReferences(List<ModelReference> models) : IEnumerable
    {
        public IEnumerator GetEnumerator() => models.GetEnumerator();
    }

    public class Levels(List<Level> levels) : IEnumerable
    {
        public IEnumerator GetEnumerator() => levels.GetEnumerator();
    }

    public class Attachments(List<Attachment> attachments) : IEnumerable
    {
        public int Count => attachments.Count;
        public IEnumerator GetEnumerator() => attachments.GetEnumerator();
    }

    public class ModelReference
    {
        internal ModelReference(DesignFileData file, ModelData model)
        {
            Name = model.Name ?? "";
            Type = model.IsSheet ? MsdModelType.msdModelTypeSheet : MsdModelType.msdModelTypeNormal;
            GraphicalElementCache = new ElementCache(model.Elements
                .Where(e => !e.IsPlatformOnly)
                .Select(e => Element.From(e, new Level(e.Level ?? "", file.IsLevelInUse(e.Level))))
                .ToList());
            Attachments = new Attachments(model.Attachments.Select(a => new Attachment(a)).ToList());
        }

        public string Name { get; }
        public MsdModelType Type { get; }
        public ElementCache GraphicalElementCache { get; }
        public Attachments Attachments { get; }
    }

    public class ElementScanCriteria
    {
    }

    public class ElementCache(List<Element> elements)
    {
        /// <summary>
        /// The criteria are ignored and every element of the cache is returned, unlike
        /// MicroStation, where Scan gives only the elements that match the criteria.
        /// </summary>
        public ElementEnumerator Scan(ElementScanCriteria criteria = null) => new(elements);
    }

    public class ElementEnumerator(List<Element> elements)
    {
        private int _index = -1;

        public Element Current => _index >= 0 && _index < elements.Count ? elements[_index] : null;

        public bool MoveNext() => ++_index < elements.Count;

        public Element[] BuildArrayFromContents() => elements.ToArray();
    }

    public class Element
    {
        public MsdElementType Type { get; private set; }
        public long ID64 { get; private set; }
        public Level Level { get; private set; }

        internal static Element From(ElementData data, Level level)
        {
            Enum.TryParse("msdElementType" + data.Type, out MsdElementType type);
            Element element = type switch
            {
                MsdElementType.msdElementTypeCellHeader or MsdElementType.msdElementTypeSharedCell => new CellElement { Name = data.Name ?? "" },
                MsdElementType.msdElementTypeTag => new TagElement { TagSetName = data.TagSet ?? "", TagDefinitionName = data.TagName ?? "", Value = data.Value ?? "" },
                _ => new Element()
            };
            element.Type = type;
            element.ID64 = data.Id;
            element.Level = level;
            return element;
        }
    }

    public class CellElement : Element
    {
        public string Name { get; internal set; }
    }

    public class TagElement : Element
    {
        public string TagSetName { get; internal set; }
        public string TagDefinitionName { get; internal set; }
        public object Value { get; internal set; }
    }

    public class Level(string name, bool isInUse)
    {
        public string Name { get; } = name;
        public bool IsInUse { get; } = isInUse;
    }

    public class Attachment
    {
        internal Attachment(AttachmentData data)
        {
            Name = data.Name ?? "";
            AttachModelName = data.Model ?? "";
            Description = data.Description ?? "";
            LogicalName = data.LogicalName ?? "";
            DisplayFlag = data.Display;
            NestLevel = data.NestLevel;
            ElementsLocatable = data.Locatable;
            ElementsSnappable = data.Snappable;
        }

        public string Name { get; }
        public string AttachModelName { get; }
        public string Description { get; }
        public string LogicalName { get; }
        public bool DisplayFlag { get; }
        public int NestLevel { get; }
        public bool ElementsLocatable { get; }
        public bool ElementsSnappable { get; }
    }
}
