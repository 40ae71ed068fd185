/*
 * STAND-IN for MicroStation's platform API (Bentley.DgnPlatformNET): only the members the project
 * calls, answered from a design file in the stand-in JSON format (DesignFileData.cs).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Bentley.DgnPlatformNET.Elements;
using Bentley.StandIn;

namespace Bentley.DgnPlatformNET
{
    public enum StatusInt
    {
        Success = 0,
        Error = 32768
    }

    public enum DgnModelType
    {
        Normal,
        Sheet
    }

    public enum DgnFileOpenMode
    {
        ReadOnly,
        ReadWrite
    }

    /// <summary>Decimal formats show that many places; fractional ones the denominator.</summary>
    public enum PrecisionFormat
    {
        DecimalWhole,
        Decimal1Place,
        Decimal2Places,
        Decimal3Places,
        Decimal4Places,
        Decimal5Places,
        Decimal6Places,
        Decimal7Places,
        Decimal8Places,
        FractionalWhole,
        Fractional2,
        Fractional4,
        Fractional8,
        Fractional16,
        Fractional32,
        Fractional64,
        Fractional128,
        Fractional256
    }

    /// <summary>A document for a path on this machine.</summary>
    public class DgnDocument
    {
        private DgnDocument(string path) => FileName = path;

        internal string FileName { get; }

        public static DgnDocument CreateForLocalFile(string path) => new(path);
    }

    public class DgnFile
    {
        private readonly string _path;
        private DesignFileData _data;

        private DgnFile(string path) => _path = path;

        /// <summary>
        /// The open mode is ignored in this stub, so ReadWrite gives no write access, and
        /// LoadDgnFile always reports openForWriteStatus as Success; in DgnPlatformNET the mode
        /// decides whether the file is opened for writing.
        /// </summary>
        public static DgnFile Create(DgnDocument document, DgnFileOpenMode openMode) => new(document.FileName);

        /// <summary>Reads the design file; anything but a readable stand-in file is an error.</summary>
        public StatusInt LoadDgnFile(out StatusInt openForWriteStatus)
        {
            openForWriteStatus = StatusInt.Success;
            try
            {
                _data = DesignFileData.Load(_path);
                return StatusInt.Success;
            }
            catch (Exception)
            {
                return StatusInt.Error;
            }
        }

        private DesignFileData Data => _data ??= DesignFileData.Load(_path);

        public string GetFileName() => _path;

        public ModelIndexCollection GetModelIndexCollection() => new(Data.Models.Select(m => new ModelIndex(m.Id)).ToList());

        public DgnModel LoadRootModelById(out StatusInt status, int modelId)
        {
            var model = Data.Models.FirstOrDefault(m => m.Id == modelId);
            status = model == null ? StatusInt.Error : StatusInt.Success;
            return model == null ? null : new DgnModel(this, Data, model);
        }

        public NamedViewCollection GetNamedViews() => new(Data.NamedViews.Select(n => new NamedView(n)).ToList());
    }

    public class ModelIndex(int id)
    {
        public int Id { get; } = id;
    }

    public class ModelIndexCollection(List<ModelIndex> indexes) : IEnumerable<ModelIndex>
    {
        public IEnumerator<ModelIndex> GetEnumerator() => indexes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NamedView(string name)
    {
        public string Name { get; } = name;
    }

    public class NamedViewCollection(List<NamedView> views) : IEnumerable<NamedView>
    {
        public IEnumerator<NamedView> GetEnumerator() => views.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DgnModel
    {
        private readonly DgnFile _file;
        private readonly DesignFileData _data;
        private readonly ModelData _model;

        internal DgnModel(DgnFile file, DesignFileData data, ModelData model)
        {
            _file = file;
            _data = data;
            _model = model;
        }

        public string ModelName => _model.Name ?? "";

        public DgnFile GetDgnFile() => _file;

        public ModelInfo GetModelInfo() => new(_model);

        /// <summary>
        /// In this stub GetElements gives the same list as GetGraphicElements; in DgnPlatformNET it
        /// also includes the model's control elements.
        /// </summary>
        public IEnumerable<Element> GetElements() => GetGraphicElements();

        public IEnumerable<Element> GetGraphicElements() => _model.Elements.Select(e => Element.From(_data, e)).ToList();

        public IEnumerable<DgnAttachment> GetDgnAttachments() =>
            _model.Attachments.Select(a => new DgnAttachment(new DgnDocumentMoniker(_data, a.File))).ToList();
    }

    public class ModelInfo
    {
        private readonly ModelData _model;

        internal ModelInfo(ModelData model) => _model = model;

        public string Description => _model.Description ?? "";

        public DgnModelType ModelType => _model.IsSheet ? DgnModelType.Sheet : DgnModelType.Normal;

        public PrecisionFormat LinearPrecision =>
            Enum.TryParse(_model.Precision, out PrecisionFormat format) ? format : default;

        public UnitDefinition GetMasterUnit() => new(_model.MasterUnit ?? "");

        public UnitDefinition GetSubUnit() => new(_model.SubUnit ?? "");
    }

    public class UnitDefinition(string label)
    {
        public string Label { get; } = label;
    }

    public class DgnAttachment(DgnDocumentMoniker moniker)
    {
        public DgnDocumentMoniker GetAttachMoniker() => moniker;
    }

    public class DgnDocumentMoniker
    {
        private readonly DesignFileData _data;

        internal DgnDocumentMoniker(DesignFileData data, string savedFileName)
        {
            _data = data;
            SavedFileName = savedFileName ?? "";
        }

        public string SavedFileName { get; }

        /// <summary>Resolves when the file exists, a relative path against the design file's folder.</summary>
        public string ResolveLocation(out StatusInt status)
        {
            status = _data.Resolves(SavedFileName) ? StatusInt.Success : StatusInt.Error;
            return status == StatusInt.Success ? SavedFileName : "";
        }
    }
}

namespace Bentley.DgnPlatformNET.Elements
{
    public class Element
    {
        internal static Element From(DesignFileData file, ElementData data)
        {
            Element element = data.Type switch
            {
                "RasterFrame" => new RasterFrameElement(data.Path == null ? null : new DgnDocumentMoniker(file, data.Path))
                {
                    LockedState = data.Locked,
                    SnappableState = data.Snappable,
                    LogicalName = data.LogicalName ?? ""
                },
                "PointCloud" => new PointCloudElement(),
                _ => new Element()
            };
            return element;
        }
    }

    public class PointCloudElement : Element
    {
    }

    public class RasterFrameElement(DgnDocumentMoniker moniker) : Element
    {
        public bool LockedState { get; internal set; }
        public bool SnappableState { get; internal set; }
        public string LogicalName { get; internal set; }

        public DgnDocumentMoniker GetAttachMoniker() => moniker;
    }
}
