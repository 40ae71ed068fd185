/*
 * The example: MicroStation can't run here, so this console program does the host's part for the
 * core. It builds the container from the add-in's own module, takes a rule set from the local store
 * by name, queues each design file with it and prints what the queue made of it.
 *   dotnet run --project example -- "<rule set name>" <design file> [<design file> ...]
 */
using System;
using System.Linq;
using Autofac;
using SelvaRen.Processor.Services;
using SelvaRen.Rules;
using SelvaRen.Rules.Services;

var builder = new ContainerBuilder();
builder.RegisterModule<SelvaRenModule>();
using var container = builder.Build();

var ruleSets = (await container.Resolve<IRuleConfigurationService>().GetAvailableRuleSetsAsync()).ToList();
var ruleSet = args.Length > 0 ? ruleSets.FirstOrDefault(r => r.Name == args[0]) : null;
if (ruleSet == null || args.Length < 2)
{
    Console.Error.WriteLine("Usage: <rule set name> <design file> [<design file> ...]");
    Console.Error.WriteLine("Rule sets: " + (ruleSets.Any() ? string.Join(", ", ruleSets.Select(r => r.Name)) : "none"));
    return 1;
}

var queue = container.Resolve<IQueueService>();
foreach (var path in args.Skip(1))
{
    var item = queue.AddToQueue(path, ruleSet);
    Console.WriteLine($"{item.FilePath}: {item.Status}");
    if (item.Report == null)
        continue;

    var summary = item.Report.Summary;
    Console.WriteLine($"  {item.Report.RuleSetName}: {summary.OverallResult}, {summary.PassedFindings} passed, {summary.TotalFindings} failed " +
        $"({summary.CriticalFindings} critical, {summary.MajorFindings} major, {summary.MinorFindings} minor)");
    foreach (var finding in item.Report.Findings)
    {
        Console.WriteLine($"  [{finding.Result}] {finding.Severity} {finding.Category}: {finding.Description.Replace("\n", " ")}");
        if (finding.Result == SelvaRen.Shared.Models.Enums.FindingResult.Fail)
            Console.WriteLine($"      elements: {finding.ElementId}; recommendation: {finding.Recommendation}");
    }
}

return 0;
