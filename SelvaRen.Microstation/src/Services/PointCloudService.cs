/*
 * Counts point-cloud elements across all models of a DGN file. GetPointCloudCount accepts only a
 * DgnFileAdapter, walks the file's model index collection, loads each root model by id, and adds
 * up the per-model totals returned by CountPointCloudsInModel.
 */
using System;
using Bentley.DgnPlatformNET;
using SelvaRen.Microstation.Adapters;
using SelvaRen.Microstation.Interfaces;
using Bentley.DgnPlatformNET.Elements;

namespace SelvaRen.Microstation.Services
{
    public class PointCloudService : IPointCloudService
    {
        private readonly IDesignFileService _designFileService;

        public PointCloudService(IDesignFileService designFileService)
        {
            _designFileService = designFileService ?? throw new ArgumentNullException(nameof(designFileService));
        }

        public int GetPointCloudCount(ICADFile file)
        {
            // Any other ICADFile implementation is rejected here before the DGN file is touched.
            if (!(file is DgnFileAdapter adapter))
                throw new ArgumentException("Unsupported file type: " + file.GetType().Name);

            DgnFile dgnFile = adapter.OriginalFile;
            ModelIndexCollection modelIndexCollection = dgnFile.GetModelIndexCollection();
            int totalCount = 0;

            foreach (ModelIndex modelIndex in modelIndexCollection)
            {
                // Null index entries are skipped instead of loaded.
                if (modelIndex == null) continue;

                DgnModel model = dgnFile.LoadRootModelById(out _, modelIndex.Id);
                // Per-model counts are summed, so models holding 2 and 3 point clouds give a total
                // of 5.
                totalCount += CountPointCloudsInModel(model);
            }

            return totalCount;
        }


        private static int CountPointCloudsInModel(DgnModel model)
        {
            int count = 0;

            // Only elements whose runtime type is PointCloudElement are counted; every other
            // element is ignored.
            foreach (Element el in model.GetElements())
            {
                if (el is PointCloudElement)
                    count++;
            }

            return count;
        }
    }
}
