using System;
using System.IO;
using Xunit;

// The tests point the user's local application data at folders of their own, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelvaRen.Tests
{
    /// <summary>
    /// Points the user's local application data (XDG_DATA_HOME here) at a new temporary folder
    /// until disposed.
    /// </summary>
    internal sealed class LocalData : IDisposable
    {
        private readonly string _previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public LocalData()
        {
            Folder = Directory.CreateTempSubdirectory("selvaren-data").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
        }

        public string Folder { get; }

        public string ProgramFolder => Path.Combine(Folder, "Brivovan", "SelvaRen");

        public void Dispose() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", _previous);
    }
}
