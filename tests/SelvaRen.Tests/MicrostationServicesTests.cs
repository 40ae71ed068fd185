using System.Linq;
using SelvaRen.Microstation.Models.Enums;
using SelvaRen.Microstation.Services;
using Xunit;

namespace SelvaRen.Tests
{
    public class MicrostationServicesTests
    {
        [Fact]
        public void ServicesReadWhatTheDesignFileHolds()
        {
            var file = DesignFiles.Create(new
            {
                colorTable = "Standard",
                levels = new[] { "Default", "Walls" },
                models = new object[]
                {
                    new { id = 0, name = "Ground", type = "Normal", elements = new object[]
                    {
                        new { id = 101, type = "Line", level = "Walls" },
                        new { id = 102, type = "CellHeader", level = "Default", name = "DOOR" },
                        new { id = 103, type = "BsplineCurve", level = "Walls" },
                        new { id = 104, type = "RasterFrame", level = "Walls", path = (string)null }
                    } },
                    new { id = 1, name = "Sheet A", type = "Sheet" }
                }
            });
            var designFileService = new DesignFileService();
            var elements = new ElementService(designFileService);
            var models = new ModelService(designFileService);
            var rasters = new RasterService(designFileService);

            var cells = elements.GetCellsInModels(file).Single();
            Assert.Equal(("Ground", "DOOR", 102L), (cells.ModelName, cells.Cells.Single().CellName, cells.Cells.Single().ElementId));
            Assert.Equal(new long[] { 102 }, elements.GetElementsOnDefaultLevel(file).Single().ElementIds);
            Assert.Equal("Standard", models.GetColorTableName(file));
            Assert.Equal(1, models.GetSheetCount(file).ActualSheetCount);
            Assert.Equal(1, models.GetNormalModelCount(file));
            Assert.Empty(elements.GetElementTypesInNormalModels(file, ElementType.Line | ElementType.Cell | ElementType.Bspline));
            Assert.Equal(["No Path"], rasters.GetRastersWithIncorrectPath(file, "P:").Single().RastersWithIncorrectPath);
            Assert.Equal(["No Path"], rasters.GetRastersWithoutFolder(file, "img").Single().RastersWithoutFolder);
        }
    }
}
