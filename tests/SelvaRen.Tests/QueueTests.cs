using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using SelvaRen.Processor.Models.Enums;
using SelvaRen.Processor.Services;
using SelvaRen.Rules.Models;
using SelvaRen.Shared.Models.Enums;
using Xunit;

namespace SelvaRen.Tests
{
    public class QueueTests
    {
        [Fact]
        public void QueuedFilesEndPassedFailedOrInError()
        {
            using var localData = new LocalData();
            using var container = RulesTests.Container();
            var queue = container.Resolve<IQueueService>();
            var changes = new List<(string, QueueItemStatus)>();
            queue.QueueStatusChanged += (_, e) => changes.Add((e.Item.FilePath, e.Item.Status));
            var ruleSet = new RuleSet("Colours");
            ruleSet.AddRule(RulesTests.CreateRule(container, "ColorTableRule", new() { ["Color Table Name"] = "Standard" }));

            var passed = queue.AddToQueue(RulesTests.Write(), ruleSet);
            var failed = queue.AddToQueue(RulesTests.Write(d => d["colorTable"] = "Custom"), ruleSet);
            var missing = queue.AddToQueue(Path.Combine(localData.Folder, "missing.dgn"), ruleSet);

            Assert.Equal([passed, failed, missing], queue.QueueItems);
            Assert.Equal((QueueItemStatus.Passed, FindingResult.Pass), (passed.Status, passed.Report.Summary.OverallResult));
            Assert.Equal((QueueItemStatus.Failed, "Colours"), (failed.Status, failed.Report.RuleSetName));
            Assert.Contains("Custom", failed.Report.Findings.Single().Description);
            Assert.Equal((QueueItemStatus.Error, null), (missing.Status, missing.Report));
            Assert.Contains("missing.dgn", File.ReadAllText(Path.Combine(localData.ProgramFolder, "SelvaRen.log")));
            Assert.Equal([QueueItemStatus.Queued, QueueItemStatus.Processing, QueueItemStatus.Passed], changes.Take(3).Select(c => c.Item2));
            Assert.Equal(9, changes.Count);
        }

        [Fact]
        public void RuleThatThrowsLeavesItemInError()
        {
            using var localData = new LocalData();
            using var container = RulesTests.Container();
            var ruleSet = new RuleSet("Unconfigured");
            ruleSet.AddRule(RulesTests.CreateRule(container, "ApprovedCellsRule", new()));

            var item = container.Resolve<IQueueService>().AddToQueue(RulesTests.Write(), ruleSet);

            Assert.Equal(QueueItemStatus.Error, item.Status);
            Assert.Contains("Approved cells parameter is required", File.ReadAllText(Path.Combine(localData.ProgramFolder, "SelvaRen.log")));
        }
    }
}
