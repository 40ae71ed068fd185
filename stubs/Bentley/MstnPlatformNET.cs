/*
 * STAND-IN for MicroStation's host API (Bentley.MstnPlatformNET): the add-in base class and its
 * attribute, the session with its active design file, and the session's COM application, answered
 * from design files in the stand-in JSON format (DesignFileData.cs). MicroStation itself, which
 * loads add-ins and calls Run, is not here.
 */
using System;
using Bentley.DgnPlatformNET;
using Bentley.Interop.MicroStationDGN;

namespace Bentley.MstnPlatformNET
{
    /// <summary>Names the add-in class MicroStation loads.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddInAttribute : Attribute
    {
        public string MdlTaskID { get; set; }
    }

    public class UnloadingEventArgs : EventArgs
    {
    }

    /// <summary>The class MicroStation loads: it calls Run, and OnUnloading when it unloads the add-in.</summary>
    public abstract class AddIn
    {
        protected AddIn(nint mdlDesc)
        {
        }

        protected abstract int Run(string[] commandLine);

        protected virtual void OnUnloading(UnloadingEventArgs eventArgs)
        {
        }
    }

    public sealed class Session
    {
        /// <summary>The stand-in's setting: the path of the design file open in the session.</summary>
        public const string ActiveDesignFileVariable = "SELVAREN_ACTIVE_DESIGN_FILE";

        public static Session Instance { get; } = new();

        public DgnFile GetActiveDgnFile()
        {
            var path = Environment.GetEnvironmentVariable(ActiveDesignFileVariable);
            return string.IsNullOrEmpty(path) ? null : DgnFile.Create(DgnDocument.CreateForLocalFile(path), DgnFileOpenMode.ReadOnly);
        }
    }
}

namespace Bentley.MstnPlatformNET.InteropServices
{
    public static class Utilities
    {
        /// <summary>The one application of the session.</summary>
        public static Application ComApp { get; } = new Application();
    }
}
