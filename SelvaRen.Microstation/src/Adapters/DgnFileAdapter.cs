/*
 * Wraps a DgnFile, which must not be null, as an ICADFile that reports the file's name as its path
 * and "DGN" as its type. Code in the same assembly can reach the wrapped file through
 * OriginalFile.
 */
using System;
using SelvaRen.Microstation.Interfaces;
using DgnFile = Bentley.DgnPlatformNET.DgnFile;

namespace SelvaRen.Microstation.Adapters
{
    public class DgnFileAdapter : ICADFile
    {
        private readonly DgnFile _dgnFile;
        
        public DgnFileAdapter(DgnFile dgnFile)
        {
            _dgnFile = dgnFile ?? throw new ArgumentNullException(nameof(dgnFile));
        }

        public string FilePath => _dgnFile.GetFileName();

        public string FileType => "DGN";

        internal DgnFile OriginalFile => _dgnFile;
    }
}
