/*
 * STAND-IN, not MicroStation. MicroStation (a CAD system) can't run here, so this library plays
 * the part of its .NET APIs (Bentley.Interop.MicroStationDGN, Bentley.DgnPlatformNET,
 * Bentley.MstnPlatformNET) with only the members the project calls. A "design file" is a JSON
 * file in the stand-in format below, and every answer is computed from it:
 *
 * { "colorTable": "Standard", "cellLibraryAttached": false, "levels": ["Default"], "namedViews": ["Plan"],
 *   "models": [ { "id": 0, "name": "Default", "type": "Normal|Sheet", "description": "", "masterUnit": "Meters",
 *     "subUnit": "Millimeters", "precision": "<PrecisionFormat name>",
 *     "elements": [ { "id": 1, "type": "<MsdElementType name without prefix>|RasterFrame|PointCloud", "level": "Default",
 *       "name": "", "tagSet": "", "tagName": "", "value": "", "logicalName": "", "locked": false, "snappable": false, "path": "" } ],
 *     "attachments": [ { "name": "", "file": "", "model": "", "description": "", "logicalName": "", "display": true,
 *       "nestLevel": 1, "locatable": true, "snappable": true } ] } ] }
 *
 * Missing fields read as empty, false or 0; a raster frame whose "path" is null has no attach
 * moniker. A level is in use when an element of any model lies on it; a raster's location resolves
 * when its file exists (relative paths against the design file's folder).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Bentley.StandIn
{
    internal sealed class DesignFileData
    {
        private static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };

        public string Path { get; private set; }
        public string ColorTable { get; set; }
        public bool CellLibraryAttached { get; set; }
        public List<string> Levels { get; set; } = [];
        public List<string> NamedViews { get; set; } = [];
        public List<ModelData> Models { get; set; } = [];

        /// <summary>Reads the file anew on every call; a missing or malformed file throws.</summary>
        public static DesignFileData Load(string path)
        {
            var data = JsonSerializer.Deserialize<DesignFileData>(File.ReadAllText(path), Options) ?? new DesignFileData();
            data.Path = System.IO.Path.GetFullPath(path);
            return data;
        }

        public bool IsLevelInUse(string level) => Models.Any(m => m.Elements.Any(e => e.Level == level));

        /// <summary>A relative path is taken against the design file's folder.</summary>
        public bool Resolves(string file) =>
            !string.IsNullOrEmpty(file) && File.Exists(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), file));
    }

    internal sealed class ModelData
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public string Type { get; set; } = "";
        public string Description { get; set; } = "";
        public string MasterUnit { get; set; } = "";
        public string SubUnit { get; set; } = "";
        public string Precision { get; set; } = "";
        public List<ElementData> Elements { get; set; } = [];
        public List<AttachmentData> Attachments { get; set; } = [];

        public bool IsSheet => string.Equals(Type, "Sheet", StringComparison.OrdinalIgnoreCase);
    }

    internal sealed class ElementData
    {
        public long Id { get; set; }
        public string Type { get; set; } = "";
        public string Level { get; set; } = "";
        public string Name { get; set; } = "";
        public string TagSet { get; set; } = "";
        public string TagName { get; set; } = "";
        public string Value { get; set; } = "";
        public string LogicalName { get; set; } = "";
        public bool Locked { get; set; }
        public bool Snappable { get; set; }
        public string Path { get; set; } = "";

        /// <summary>Raster frames and point clouds are seen only through the DgnPlatformNET API.</summary>
        public bool IsPlatformOnly => Type is "RasterFrame" or "PointCloud";
    }

    internal sealed class AttachmentData
    {
        public string Name { get; set; } = "";
        public string File { get; set; } = "";
        public string Model { get; set; } = "";
        public string Description { get; set; } = "";
        public string LogicalName { get; set; } = "";
        public bool Display { get; set; }
        public int NestLevel { get; set; }
        public bool Locatable { get; set; }
        public bool Snappable { get; set; }
    }
}
