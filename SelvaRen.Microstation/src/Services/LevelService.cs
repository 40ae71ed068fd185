/*
 * Reads the level table of a DGN file to list level names or count the levels not in use. Both
 * public methods require the ICADFile to be a DgnFileAdapter, open its path through the injected
 * IDesignFileService and query designFile.Levels directly, without scanning any model's elements.
 */
using Bentley.Interop.MicroStationDGN;
using SelvaRen.Microstation.Adapters;
using SelvaRen.Microstation.Interfaces;
using SelvaRen.Microstation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelvaRen.Microstation.Services
{
    public class LevelService : ILevelService
    {
        private readonly IDesignFileService _designFileService;

        public LevelService(IDesignFileService designFileService)
        {
            _designFileService = designFileService ?? throw new ArgumentNullException(nameof(designFileService));
        }

        public IEnumerable<string> GetAllLevels(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            // ToList materializes the names so the caller gets a finished list rather than a lazy
            // query over the COM collection.
            return designFile.Levels.Cast<Level>().Select(level => level.Name).ToList();
        }

        public UnusedLevelsInfo GetUnusedLevelsCount(ICADFile file)
        {
            if (!(file is DgnFileAdapter dgnFileAdapter))
            {
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);
            }

            var designFile = _designFileService.OpenDesignFile(dgnFileAdapter.FilePath);
            // Counts levels whose IsInUse is false; the count is zero when all are in use.
            var unusedLevels = designFile.Levels.Cast<Level>().Count(level => !level.IsInUse);

            return new UnusedLevelsInfo
            {
                UnusedLevelCount = unusedLevels
            };
        }
    }
}
