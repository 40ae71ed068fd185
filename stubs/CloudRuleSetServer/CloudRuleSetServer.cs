/*
 * STAND-IN for the cloud rule-set service, which can't be had here. A small working server on
 * this machine's loopback address that keeps, in memory, the rule sets it is sent and serves the
 * calls CloudRuleSetService makes:
 *   POST   /api/RuleSet                 create from { Name, Description } -> { Id, Name, RuleSetJson }
 *   POST   /api/RuleSet/getrulesets     list -> { RuleSets: [ { Id, Name, RuleSetJson } ] }
 *   PUT    /api/RuleSet/{id}            store { Name, RuleSetJson } -> { Success, Message }
 *   DELETE /api/RuleSet/{id}            remove -> { Success, Message }
 *   POST   /api/RuleSet/{id}/copy       copy under { Name } -> { Name, NewRuleSetId, RuleSetJson }
 * A request without an accepted X-API-Key header gets 401, an unknown id 404.
 * Start: dotnet run --project stubs/CloudRuleSetServer [port] [api-key ...]
 * (port and keys default to SELVAREN_CLOUD_PORT, 5180, and SELVAREN_CLOUD_API_KEYS, comma-separated).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SelvaRen.StandIn
{
    public sealed class CloudRuleSetServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly HashSet<string> _apiKeys;
        private readonly Dictionary<int, JsonObject> _ruleSets = new();
        private int _nextId = 1;

        public CloudRuleSetServer(int port, IEnumerable<string> apiKeys)
        {
            _apiKeys = apiKeys.ToHashSet();
            _listener.Prefixes.Add($"http://localhost:{port}/");
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : int.Parse(Environment.GetEnvironmentVariable("SELVAREN_CLOUD_PORT") ?? "5180");
            var keys = args.Length > 1 ? args.Skip(1) : (Environment.GetEnvironmentVariable("SELVAREN_CLOUD_API_KEYS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            using var server = new CloudRuleSetServer(port, keys);
            server.Start();
            Console.WriteLine($"Cloud rule-set stand-in listening on http://localhost:{port}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception) when (!_listener.IsListening)
                    {
                        return;
                    }

                    Respond(context);
                }
            });
        }

        public void Dispose() => _listener.Close();

        private void Respond(HttpListenerContext context)
        {
            var (status, body) = Handle(context.Request);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(body?.ToJsonString() ?? "{}");
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        private (int Status, JsonNode Body) Handle(HttpListenerRequest request)
        {
            if (!_apiKeys.Contains(request.Headers["X-API-Key"] ?? ""))
                return (401, null);

            var body = request.HasEntityBody ? JsonNode.Parse(new StreamReader(request.InputStream).ReadToEnd()) : null;
            var path = request.Url.AbsolutePath.TrimEnd('/');
            var match = Regex.Match(path, @"^/api/RuleSet/(\d+)(/copy)?$", RegexOptions.IgnoreCase);
            var id = match.Success ? int.Parse(match.Groups[1].Value) : 0;
            lock (_ruleSets)
            {
                if (match.Success && !_ruleSets.ContainsKey(id))
                    return (404, null);

                switch (request.HttpMethod)
                {
                    case "POST" when path.Equals("/api/RuleSet", StringComparison.OrdinalIgnoreCase):
                        var name = (string)body?["Name"];
                        var created = Store(_nextId++, name, new JsonObject { ["Name"] = name, ["Description"] = (string)body?["Description"], ["Rules"] = new JsonArray() }.ToJsonString());
                        return (200, new JsonObject { ["Id"] = (int)created["Id"], ["Name"] = name, ["RuleSetJson"] = (string)created["RuleSetJson"] });
                    case "POST" when path.Equals("/api/RuleSet/getrulesets", StringComparison.OrdinalIgnoreCase):
                        return (200, new JsonObject { ["RuleSets"] = new JsonArray(_ruleSets.Values.Select(r => r.DeepClone()).ToArray()) });
                    case "PUT" when match.Success && !match.Groups[2].Success:
                        Store(id, (string)body?["Name"], (string)body?["RuleSetJson"]);
                        return (200, new JsonObject { ["Success"] = true, ["Message"] = "Updated" });
                    case "DELETE" when match.Success && !match.Groups[2].Success:
                        _ruleSets.Remove(id);
                        return (200, new JsonObject { ["Success"] = true, ["Message"] = "Deleted" });
                    case "POST" when match.Success:
                        var copyName = (string)body?["Name"];
                        var ruleSetJson = JsonNode.Parse((string)_ruleSets[id]["RuleSetJson"]);
                        ruleSetJson["Name"] = copyName;
                        var copy = Store(_nextId++, copyName, ruleSetJson.ToJsonString());
                        return (200, new JsonObject { ["Name"] = copyName, ["NewRuleSetId"] = (int)copy["Id"], ["RuleSetJson"] = (string)copy["RuleSetJson"] });
                    default:
                        return (404, null);
                }
            }
        }

        private JsonObject Store(int id, string name, string ruleSetJson) =>
            _ruleSets[id] = new JsonObject { ["Id"] = id, ["Name"] = name, ["RuleSetJson"] = ruleSetJson };
    }
}
