/*
 * Integration tests for rule set storage, API key storage and the cloud rule set client, each
 * resolving services from a new container built by RulesTests.Container. Local tests run inside a
 * LocalData scope. Its folders receive the saved JSON files, the encrypted key file and the log,
 * so the tests can inspect their contents directly. Drawings builds the same two-rule set for
 * every test. The cloud test starts a CloudRuleSetServer on a free loopback port and passes its
 * address to the client through an environment variable that is set only while the container is
 * built and the service resolved.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Autofac;
using SelvaRen.Rules;
using SelvaRen.Rules.Configuration;
using SelvaRen.Rules.Exceptions;
using SelvaRen.Rules.Models.Enums;
using SelvaRen.Rules.Services;
using SelvaRen.Shared.Models.Enums;
using SelvaRen.StandIn;
using Xunit;

namespace SelvaRen.Tests
{
    public class StoresTests
    {
        /// <summary>
        /// Builds a Major colour-table rule expecting "Standard" and a Minor model-count rule
        /// expecting one model. The name can be overridden so several sets can coexist.
        /// </summary>
        private static RuleSetConfiguration Drawings(IContainer container, string name = "Drawings") => new()
        {
            Name = name,
            Description = "Office drawings",
            Rules =
            [
                new RuleConfiguration
                {
                    RuleType = RulesTests.CreateRule(container, "ColorTableRule", new()),
                    Parameters = new() { ["Color Table Name"] = "Standard" },
                    Severity = FindingSeverity.Major
                },
                new RuleConfiguration
                {
                    RuleType = RulesTests.CreateRule(container, "ModelCountRule", new()),
                    Parameters = new() { ["Expected Model Count"] = 1 },
                    Severity = FindingSeverity.Minor
                }
            ]
        };

        [Fact]
        public async Task LocalRuleSetIsSavedLoadedRunCopiedAndDeleted()
        {
            using var localData = new LocalData();
            using var container = RulesTests.Container();
            var store = container.Resolve<IRuleConfigurationService>();
            var folder = Path.Combine(localData.ProgramFolder, "RuleSets");

            Assert.Equal((true, "Success"), await store.SaveRuleSetAsync(Drawings(container)));
            // The unparsable file sits next to the valid one, and Assert.Single below shows that
            // loading skips it instead of failing.
            File.WriteAllText(Path.Combine(folder, "Damaged.json"), "{ not json");
            // The saved JSON names the rule by its full type name, while loaded rules expose
            // display names such as "Color Table".
            Assert.Contains("\"SelvaRen.Rules.Modules.ColorTableRule\"", File.ReadAllText(Path.Combine(folder, "Drawings.json")));

            var loaded = Assert.Single(await store.LoadRuleSetsAsync());
            Assert.Equal(("Drawings", "Office drawings", RuleSetSource.Local), (loaded.Name, loaded.Description, loaded.Source));
            Assert.Equal(["Color Table", "Model Count"], loaded.Rules.Select(r => r.RuleType.Name));
            Assert.Equal(FindingSeverity.Major, loaded.Rules[0].Severity);

            var (copy, copied) = await store.CopyRuleSetAsync(loaded, "Drawings - Copy");
            Assert.True(copied);
            // A second copy to an existing name and a copy to a name containing a path separator
            // both return (null, false) instead of overwriting or writing outside the folder.
            Assert.Equal((null, false), await store.CopyRuleSetAsync(loaded, "Drawings - Copy"));
            Assert.Equal((null, false), await store.CopyRuleSetAsync(loaded, "Drawings/2"));
            Assert.True(File.Exists(Path.Combine(folder, "Drawings - Copy.json")));

            var built = (await store.GetAvailableRuleSetsAsync()).Single(r => r.Name == "Drawings");
            // The design's colour table is "Custom" against the expected "Standard", so the Major
            // rule fails while the single-model check passes. Findings keep the rule order of the
            // set.
            var report = built.ValidateFile(DesignFiles.Open(RulesTests.Write(d => d["colorTable"] = "Custom")));
            Assert.Equal([(FindingResult.Fail, FindingSeverity.Major), (FindingResult.Pass, FindingSeverity.Minor)],
                report.Findings.Select(f => (f.Result, f.Severity)));

            Assert.True(await store.DeleteRuleSetAsync(loaded));
            // Only the copy remains, and the damaged file is still not listed.
            Assert.Equal(["Drawings - Copy"], (await store.LoadRuleSetsAsync()).Select(r => r.Name));
        }

        [Fact]
        public async Task CloudRuleSetIsRefusedWithoutLicence()
        {
            using var localData = new LocalData();
            using var container = RulesTests.Container();
            var store = container.Resolve<IRuleConfigurationService>();
            await store.LoadRuleSetsAsync();
            var cloudSet = Drawings(container);
            cloudSet.Source = RuleSetSource.Cloud;
            cloudSet.CloudId = 7;

            // With no cloud rights in this fresh local data, the operations fail in different
            // ways: save returns a message, copy returns (null, false), and delete throws.
            Assert.Equal((false, "Cloud administrator rights required"), await store.SaveRuleSetAsync(cloudSet));
            Assert.Equal((null, false), await store.CopyRuleSetAsync(cloudSet, "Other"));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => store.DeleteRuleSetAsync(cloudSet));
        }

        [Fact]
        public void ApiKeyIsStoredEncryptedReadBackAndCleared()
        {
            using var localData = new LocalData();
            using var container = RulesTests.Container();
            var storage = container.Resolve<IApiKeyStorageService>();
            var keyFile = Path.Combine(localData.Folder, "SelvaRen", "cloud_settings.dat");

            storage.SaveApiKey("key-4711-secret");

            // The file must not hold the key as plain text.
            Assert.DoesNotContain("key-4711-secret", File.ReadAllText(keyFile));
            // A separate container reads the key back, so it persists in the file and not just in
            // the first service instance.
            using (var another = RulesTests.Container())
                Assert.Equal("key-4711-secret", another.Resolve<IApiKeyStorageService>().GetApiKey());

            storage.ClearApiKey();
            Assert.False(File.Exists(keyFile));
            Assert.Equal(string.Empty, storage.GetApiKey());

            // Seventeen arbitrary bytes that cannot be read as a stored key. GetApiKey must
            // swallow the error, return empty and write it to the log.
            File.WriteAllBytes(keyFile, [1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17]);
            Assert.Equal(string.Empty, storage.GetApiKey());
            Assert.Contains("Error retrieving API key", File.ReadAllText(Path.Combine(localData.ProgramFolder, "SelvaRen.log")));
        }

        [Fact]
        public async Task CloudRuleSetServiceKeepsRuleSetsOnTheServer()
        {
            var port = FreePort();
            using var server = new CloudRuleSetServer(port, ["good-key"]);
            server.Start();
            Environment.SetEnvironmentVariable(SelvaRenModule.CloudUrlVariable, $"http://localhost:{port}/");
            using var container = RulesTests.Container();
            var cloud = container.Resolve<ICloudRuleSetService>();
            // Cleared straight away so other tests do not see it. The calls below still reach the
            // server, so the address is already taken up by this point.
            Environment.SetEnvironmentVariable(SelvaRenModule.CloudUrlVariable, null);

            var created = await cloud.CreateRuleSetAsync("good-key", Drawings(container));
            Assert.Equal(["Color Table", "Model Count"], (await cloud.GetRuleSetsAsync("good-key")).Single().Rules.Select(r => r.RuleType.Name));
            Assert.Equal((true, "Success"), await cloud.UpdateRuleSetAsync("good-key", created.Id, Drawings(container)));
            var (copy, copied) = await cloud.CopyRuleSetAsync("good-key", created.Id, "Drawings - Copy");

            Assert.True(copied);
            // The server numbered the original 1 and the copy 2, as the listing below confirms.
            Assert.Equal(("Drawings - Copy", RuleSetSource.Cloud, 2), (copy.Name, copy.Source, copy.CloudId));
            var listed = await cloud.GetRuleSetsAsync("good-key");
            Assert.Equal([("Drawings", 1), ("Drawings - Copy", 2)], listed.Select(r => (r.Name, r.CloudId.Value)));
            Assert.All(listed, r => Assert.Equal(RuleSetSource.Cloud, r.Source));
            Assert.Equal(["Color Table", "Model Count"], listed[1].Rules.Select(r => r.RuleType.Name));

            Assert.True(await cloud.DeleteRuleSetAsync("good-key", created.Id));
            Assert.Equal(["Drawings - Copy"], (await cloud.GetRuleSetsAsync("good-key")).Select(r => r.Name));
            // Deleting an id that is already gone throws, with the HTTP status carried by the
            // inner CloudServiceException.
            var unknown = await Assert.ThrowsAsync<CloudServiceException>(() => cloud.DeleteRuleSetAsync("good-key", created.Id));
            Assert.Equal(404, ((CloudServiceException)unknown.InnerException).StatusCode);

            var refused = await Assert.ThrowsAsync<CloudServiceException>(() => cloud.GetRuleSetsAsync("wrong-key"));
            Assert.Equal(401, ((CloudServiceException)refused.InnerException).StatusCode);
            // Unlike reads and deletes, update and copy with a rejected key report failure through
            // their return values instead of throwing.
            Assert.Equal((false, "Failed to update cloud ruleset"), await cloud.UpdateRuleSetAsync("wrong-key", 2, Drawings(container)));
            Assert.Equal((null, false), await cloud.CopyRuleSetAsync("wrong-key", 2, "Other"));
        }

        private static int FreePort()
        {
            // Port 0 lets the operating system choose a free port. The listener is stopped again
            // so the test server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
