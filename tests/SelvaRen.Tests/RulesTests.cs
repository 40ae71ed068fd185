using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Autofac;
using SelvaRen.Rules;
using SelvaRen.Rules.Factories;
using SelvaRen.Rules.Models;
using SelvaRen.Rules.Parsers;
using SelvaRen.Shared.Models;
using SelvaRen.Shared.Models.Enums;
using Xunit;

namespace SelvaRen.Tests
{
    public class RulesTests
    {
        /// <summary>A design that every rule below passes with its parameters.</summary>
        internal const string CleanDesign = """
            { "colorTable": "Standard", "cellLibraryAttached": false, "levels": ["Default", "Walls"], "namedViews": ["Plan S101"],
              "models": [
                { "id": 0, "name": "Default", "type": "Normal", "description": "Ground floor", "masterUnit": "Meters",
                  "subUnit": "Millimeters", "precision": "Decimal2Places",
                  "elements": [
                    { "id": 101, "type": "Line", "level": "Walls" },
                    { "id": 102, "type": "CellHeader", "level": "Default", "name": "DOOR" },
                    { "id": 103, "type": "Tag", "level": "Walls", "tagSet": "TitleBlock", "tagName": "Drawn", "value": "AB" },
                    { "id": 104, "type": "RasterFrame", "level": "Walls", "logicalName": "photo", "locked": true, "snappable": true, "path": "P:\\img\\a.tif" } ],
                  "attachments": [
                    { "name": "Survey", "file": "P:\\refs\\survey.dgn", "model": "Survey", "description": "Survey", "logicalName": "SV",
                      "display": true, "nestLevel": 1, "locatable": true, "snappable": true } ] },
                { "id": 1, "name": "A101", "type": "Sheet", "description": "Plan sheet", "masterUnit": "Meters",
                  "subUnit": "Millimeters", "precision": "Decimal2Places",
                  "elements": [ { "id": 201, "type": "Text", "level": "Walls" } ],
                  "attachments": [
                    { "name": "Survey", "file": "P:\\refs\\survey.dgn", "model": "Survey", "description": "Survey", "logicalName": "SV",
                      "display": true, "nestLevel": 1, "locatable": true, "snappable": true } ] } ] }
            """;

        private static JsonNode Model(JsonNode d) => d["models"][0];
        private static JsonNode Element(JsonNode d, int i) => d["models"][0]["elements"][i];
        private static JsonNode Raster(JsonNode d) => Element(d, 3);
        private static JsonNode Reference(JsonNode d) => d["models"][0]["attachments"][0];

        /// <summary>
        /// Each rule: its parameters, what breaks the clean design for it, the text its failure
        /// names, and (where the clean design does not pass it) what makes it pass.
        /// </summary>
        internal static readonly (string Rule, Dictionary<string, object> Parameters, Action<JsonNode> Break, string FailText, Action<JsonNode> Pass)[] Rules =
        [
            ("ApprovedCellsRule", new() { ["Approved Cells (one per line)"] = "DOOR\nWINDOW" }, d => Element(d, 1)["name"] = "TREE", "TREE", null),
            ("ApprovedLevelsRule", new() { ["Approved Levels (one per line)"] = "Default\nWalls" }, d => d["levels"].AsArray().Add("Trees"), "Trees", null),
            ("ApprovedTagSetsRule", new() { ["Approved Tag Sets (one per line)"] = "TitleBlock" }, d => Element(d, 2)["tagSet"] = "Notes", "Notes", null),
            ("AttachedCellLibrariesRule", new() { ["Allow Attached Cell Libraries"] = false }, d => d["cellLibraryAttached"] = true, "not allowed", null),
            ("AttachedReferencesRule", new() { ["Expected References Count"] = 1 }, d => d["models"][1]["attachments"].AsArray().Clear(), "A101: [0]", null),
            ("BlankCellNameRule", new() { ["Allow Blank Cell Names"] = false }, d => Element(d, 1)["name"] = " ", "Found 1 cells", null),
            ("BlankModelDescriptionRule", new() { ["Allow Blank Model Descriptions"] = false }, d => Model(d)["description"] = "", ": Default", null),
            ("ColorTableRule", new() { ["Color Table Name"] = "Standard" }, d => d["colorTable"] = "Custom", "Custom", null),
            ("ElementsAllowedInModelRule", new() { ["Allow Line"] = true, ["Allow Cell"] = true, ["Allow Tag"] = true },
                d => Model(d)["elements"].AsArray().Add(new JsonObject { ["id"] = 105, ["type"] = "Text" }), "Default: [105]", null),
            ("ElementsAllowedInSheetsRule", new() { ["Allow Text"] = true },
                d => d["models"][1]["elements"].AsArray().Add(new JsonObject { ["id"] = 202, ["type"] = "Line" }), "A101: [202]", null),
            ("ElementsOnDefaultLevelRule", new() { ["Expected Elements Count"] = 1 }, d => Element(d, 0)["level"] = "Default", "2 elements", null),
            ("ForbiddenModelDescriptionRule", new() { ["Forbidden Descriptions (one per line)"] = "TBC" }, d => Model(d)["description"] = "TBC", "Default: 'TBC'", null),
            ("ForbiddenReferenceDescriptionRule", new() { ["Forbidden Descriptions (one per line)"] = "TBC" }, d => Reference(d)["description"] = "TBC", "Default: 'TBC'", null),
            ("GraphicalElementsInModelSpacesRule", new() { ["Expected Graphical Elements Count"] = 3 }, d => Model(d)["elements"].AsArray().RemoveAt(0), "Default: [102, 103]", null),
            ("ModelCountRule", new() { ["Expected Model Count"] = 1 }, d => d["models"].AsArray().Add(new JsonObject { ["id"] = 2, ["name"] = "Site" }), "contains 2 model spaces", null),
            ("NamedViewApprovedWordRule", new() { ["Approved Words (one per line)"] = "Plan\nSection" }, d => d["namedViews"].AsArray().Add("Plan Section"), "\"Plan Section\" (Contains: Plan, Section)", null),
            ("NamedViewPatternMatcherRule", new() { ["Number Pattern ([Pattern])"] = "S[NUMBER:3]" }, d => d["namedViews"].AsArray().Add("Plan"), "1 views with invalid pattern format: \"Plan\"", null),
            ("NamedViewRule", new() { ["Allow Untitled View Names"] = false }, d => d["namedViews"].AsArray().Add("Untitled 2"), "Untitled 2", null),
            ("NonDisplayingReferencesRule", new() { ["Expected Non-Displaying References Count"] = 0 }, d => Reference(d)["display"] = false, "Default: [Survey]", null),
            ("PointCloudRule", new() { ["Expected Point Clouds Count"] = 0 },
                d => Model(d)["elements"].AsArray().Add(new JsonObject { ["id"] = 106, ["type"] = "PointCloud" }), "1 Point Clouds", null),
            ("RasterFolderRule", new() { ["Required Folder"] = "\\img\\" }, d => Raster(d)["path"] = "P:\\other\\a.tif", "P:\\other\\a.tif", null),
            ("RasterLockRule", new() { ["Lock Enabled"] = true }, d => Raster(d)["locked"] = false, "Default: [photo]", null),
            ("RasterPathRule", new() { ["Required Drive Letter"] = "P:" }, d => Raster(d)["path"] = "C:\\img\\a.tif", "C:\\img\\a.tif", null),
            ("RasterResolutionRule", new() { ["Allow Non-Resolving Rasters"] = false }, d => Raster(d)["path"] = "missing.tif", "Default: [missing.tif]",
                d => Raster(d)["path"] = "design.dgn"),
            ("RasterSnapRule", new() { ["Snap Enabled"] = true }, d => Raster(d)["snappable"] = false, "Default: [photo]", null),
            ("ReferenceDepthRule", new() { ["Expected Maximum Reference Depth"] = 1 }, d => Reference(d)["nestLevel"] = 2, "Default: [Survey]", null),
            ("ReferenceDescriptionRule", new() { ["Allow Blank Reference Descriptions"] = false }, d => Reference(d)["description"] = "", "Default: [Survey]", null),
            ("ReferenceFolderRule", new() { ["Required Folder"] = "\\refs\\" }, d => Reference(d)["file"] = "P:\\other\\survey.dgn", "P:\\other\\survey.dgn", null),
            ("ReferenceLocateRule", new() { ["Locate Enabled"] = true }, d => Reference(d)["locatable"] = false, "Default: [Survey]", null),
            ("ReferenceLogicalNameRule", new() { ["Allow Blank Reference Logical Names"] = false }, d => Reference(d)["logicalName"] = "", "Default: [Survey]", null),
            ("ReferencePathRule", new() { ["Required Drive Letter"] = "P:" }, d => Reference(d)["file"] = "C:\\refs\\survey.dgn", "C:\\refs\\survey.dgn", null),
            ("ReferenceSnapRule", new() { ["Snap Enabled"] = true }, d => Reference(d)["snappable"] = false, "Default: [Survey]", null),
            ("RequiredReferenceRule", new() { ["Required References (one per line)"] = "Survey", ["Reference Mode"] = "RequireAll" },
                d => { Reference(d)["model"] = "Site"; d["models"][1]["attachments"][0]["model"] = "Site"; }, "Survey", null),
            ("RequiredTagSetsRule", new() { ["Required Tag Sets (one per line)"] = "TitleBlock" }, d => Element(d, 2)["tagSet"] = "Notes", "TitleBlock", null),
            ("RequiredTagsRule", new() { ["Required Tags (one per line)"] = "Drawn" }, d => Element(d, 2)["tagName"] = "Checked", "Missing required tags: Drawn", null),
            ("SheetCountRule", new() { ["Expected Sheet Count"] = 1 }, d => d["models"][1]["type"] = "Normal", "contains 0 sheet spaces", null),
            ("SheetSpacesApprovedNamesRule", new() { ["Approved Sheet Space Names (one per line)"] = "A101" }, d => d["models"][1]["name"] = "Sheet1", "Sheet1", null),
            ("TagDefaultValueRule", new() { ["Tag Defaults (format: Name:DefaultValue)"] = "Drawn:XX" }, d => Element(d, 2)["value"] = "XX", "'Drawn' (default value: 'XX')", null),
            ("UnusedLevelsRule", new() { ["Expected Unused Levels Count"] = 0 }, d => d["levels"].AsArray().Add("Trees"), "1 unused levels", null),
            ("UnusedSheetsRule", new() { ["Unused Sheets Count"] = 0 }, d => d["models"][1]["elements"].AsArray().Clear(), "They are: A101", null),
            ("WorkingUnitMasterRule", new() { ["Working Units - Master Unit"] = "Meters" }, d => Model(d)["masterUnit"] = "Feet", "Default (Feet)", null),
            ("WorkingUnitSubRule", new() { ["Working Units - Sub Unit"] = "Millimeters" }, d => Model(d)["subUnit"] = "Inches", "Default (Inches)", null),
            ("WorkingUnitsAccuracyRule", new() { ["Precision Format"] = "Decimal2Places" }, d => Model(d)["precision"] = "Decimal3Places", "format: 0.12. Found models: Default (0.123)", null),
        ];

        public static IEnumerable<object[]> RuleNames => Rules.Select(r => new object[] { r.Rule });

        internal static IContainer Container()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<SelvaRenModule>();
            return builder.Build();
        }

        internal static RuleBase CreateRule(IContainer container, string rule, Dictionary<string, object> parameters, FindingSeverity severity = FindingSeverity.Critical)
        {
            var created = container.Resolve<IRuleFactory>().CreateRule(typeof(RuleBase).Assembly.GetType("SelvaRen.Rules.Modules." + rule, true));
            created.SetParameters(parameters, severity);
            return created;
        }

        internal static string Write(Action<JsonNode> change = null)
        {
            var design = JsonNode.Parse(CleanDesign);
            change?.Invoke(design);
            return DesignFiles.Write(design);
        }

        [Theory]
        [MemberData(nameof(RuleNames))]
        public void EachRulePassesTheCleanFileAndFailsTheBrokenOne(string name)
        {
            var (rule, parameters, breakIt, failText, pass) = Rules.Single(r => r.Rule == name);
            using var container = Container();
            var check = CreateRule(container, rule, parameters);

            var passed = check.Validate(DesignFiles.Open(Write(pass)));
            var failed = check.Validate(DesignFiles.Open(Write(breakIt)));

            Assert.Equal(FindingResult.Pass, passed.Result);
            Assert.Equal(FindingResult.Fail, failed.Result);
            Assert.Contains(failText, failed.Description + failed.ElementId);
            Assert.Equal(check.Name, failed.Category);
        }

        [Fact]
        public void RuleSetOfAllRulesGivesOneFindingPerRule()
        {
            using var container = Container();
            var ruleSet = new RuleSet("Everything");
            foreach (var (rule, parameters, _, _, _) in Rules)
                ruleSet.AddRule(CreateRule(container, rule, parameters));

            var path = Write();
            var report = ruleSet.ValidateFile(DesignFiles.Open(path));

            Assert.Equal(43, typeof(RuleBase).Assembly.GetTypes().Count(t => !t.IsAbstract && typeof(RuleBase).IsAssignableFrom(t)));
            Assert.Equal(43, report.Findings.Count);
            Assert.Equal((path, "Everything"), (report.FilePath, report.RuleSetName));
            // The clean design's raster points at a file that is not there, so only that rule fails.
            Assert.Equal(["Raster Resolution"], report.Findings.Where(f => f.Result == FindingResult.Fail).Select(f => f.Category));
            Assert.Equal((42, 1, FindingResult.Fail), (report.Summary.PassedFindings, report.Summary.CriticalFindings, report.Summary.OverallResult));
        }

        [Fact]
        public void SummaryCountsFailuresBySeverityAndFailsOnlyOnCriticalOrMajor()
        {
            using var container = Container();
            var failingFile = DesignFiles.Open(Write(d => d["colorTable"] = "Custom"));
            ProcessingReport Run(params FindingSeverity[] severities)
            {
                var ruleSet = new RuleSet("Colours");
                foreach (var severity in severities)
                    ruleSet.AddRule(CreateRule(container, "ColorTableRule", new() { ["Color Table Name"] = "Custom" }, severity));
                foreach (var severity in severities)
                    ruleSet.AddRule(CreateRule(container, "ModelCountRule", new() { ["Expected Model Count"] = 5 }, severity));
                return ruleSet.ValidateFile(failingFile);
            }

            var minorOnly = Run(FindingSeverity.Minor, FindingSeverity.Warning).Summary;
            var mixed = Run(FindingSeverity.Critical, FindingSeverity.Major).Summary;

            Assert.Equal((1, 1, 1, FindingResult.Pass), (minorOnly.PassedFindings, minorOnly.MinorFindings, minorOnly.TotalFindings, minorOnly.OverallResult));
            Assert.Equal((2, 1, 1, 2, FindingResult.Fail), (mixed.PassedFindings, mixed.CriticalFindings, mixed.MajorFindings, mixed.TotalFindings, mixed.OverallResult));
        }

        [Fact]
        public void RuleWithoutItsRequiredParameterThrows()
        {
            using var container = Container();
            var rule = CreateRule(container, "ApprovedCellsRule", new());

            var error = Assert.Throws<InvalidOperationException>(() => rule.Validate(DesignFiles.Open(Write())));
            Assert.Equal("Approved cells parameter is required", error.Message);
        }

        [Fact]
        public void FailedFindingCarriesRecommendationAndElementIds()
        {
            using var container = Container();
            var file = DesignFiles.Open(Write(d => { Element(d, 1)["name"] = "TREE"; Raster(d)["snappable"] = false; Reference(d)["snappable"] = false; }));

            var cells = CreateRule(container, "ApprovedCellsRule", new() { ["Approved Cells (one per line)"] = "DOOR" }).Validate(file);
            var rasters = CreateRule(container, "RasterSnapRule", new() { ["Snap Enabled"] = true }).Validate(file);
            var references = CreateRule(container, "ReferenceSnapRule", new() { ["Snap Enabled"] = true }).Validate(file);

            Assert.Equal(("Default: [102]", "Remove unapproved cells from the file."), (cells.ElementId, cells.Recommendation));
            Assert.Equal("Change snap on rasters as necessary.", rasters.Recommendation);
            Assert.Equal("Change snap on references as necessary.", references.Recommendation);
        }

        [Theory]
        [InlineData("RequireAll", FindingResult.Fail, "Missing")]
        [InlineData("RequireAny", FindingResult.Pass, "Survey")]
        public void RequiredReferencesFollowTheirMode(string mode, FindingResult result, string text)
        {
            using var container = Container();
            var rule = CreateRule(container, "RequiredReferenceRule", new() { ["Required References (one per line)"] = "Survey\nMissing", ["Reference Mode"] = mode });

            var finding = rule.Validate(DesignFiles.Open(Write()));

            Assert.Equal(result, finding.Result);
            Assert.Contains(text, finding.Description);
        }

        [Fact]
        public void NonDisplayingReferencesCountsEveryModelAgainstTheExpectedCount()
        {
            using var container = Container();
            var rule = CreateRule(container, "NonDisplayingReferencesRule", new() { ["Expected Non-Displaying References Count"] = 1 });

            var bothHidden = rule.Validate(DesignFiles.Open(Write(d => { Reference(d)["display"] = false; d["models"][1]["attachments"][0]["display"] = false; })));
            var oneHidden = rule.Validate(DesignFiles.Open(Write(d => Reference(d)["display"] = false)));

            Assert.Equal(FindingResult.Pass, bothHidden.Result);
            Assert.Equal(FindingResult.Fail, oneHidden.Result);
            Assert.EndsWith("attached: A101: []", oneHidden.Description);
        }

        [Fact]
        public void RuleFactoryMakesOnlyRules()
        {
            using var container = Container();

            Assert.Throws<ArgumentException>(() => container.Resolve<IRuleFactory>().CreateRule(typeof(RuleSet)));
        }

        [Theory]
        [InlineData("Plan S101", "S[NUMBER:3]", false, true)]
        [InlineData("Plan S1A1", "S[NUMBER:3]", false, false)]
        [InlineData("AB-12", "[LETTER:2]-[NUMBER:1-3]", true, true)]
        [InlineData("AB-1234", "[LETTER:2]-[NUMBER:1-3]", false, true)]
        [InlineData("a.b", "a.b", true, true)]
        [InlineData("axb", "a.b", false, false)]
        public void PatternParserMatchesWholeNamesAndFindsStructureNumbers(string text, string pattern, bool matches, bool contains)
        {
            var parser = new PatternParser();

            Assert.Equal(matches, parser.MatchesPattern(text, pattern));
            Assert.Equal(contains, parser.ContainsStructureNumber(text, pattern));
        }

        [Fact]
        public void OnePerLineParsersTrimAndSkipBlankLines()
        {
            Assert.Equal(["DOOR", "WINDOW"], new OnePerLineParser().Parse(" DOOR \r\n\r\n WINDOW\n  "));
            Assert.Empty(new OnePerLineParser().Parse("  "));
            Assert.Equal(new Dictionary<string, string> { ["Drawn"] = "XX", ["Date"] = "01:02" },
                new OnePerLineDefaultsParser().Parse("Drawn : XX\nno separator\n:orphan\nDate: 01:02"));
        }
    }
}
