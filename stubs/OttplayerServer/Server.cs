// Stand-in for the OttPlayer JSON-RPC service, which can't be reached from here. Written from the
// calls that ProviderIPTV.Ottplayer makes, it answers POSTs on http://127.0.0.1:<port>/api/v1.0/
// with the accounts, devices, playlists, groups, channels and guide of data.json. Devices that
// register_device adds live as long as the process.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace OttplayerServer
{
    public class Server
    {
        private readonly JsonArray accounts;
        private readonly JsonObject guide;
        private readonly HttpListener listener = new HttpListener();

        public Server(string dataFile)
        {
            JsonNode data = JsonNode.Parse(File.ReadAllText(dataFile));
            accounts = data["accounts"].AsArray();
            guide = data["guide"].AsObject();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 9000;
            new Server(Path.Combine(AppContext.BaseDirectory, "data.json")).Start(port);
            Console.WriteLine($"OttPlayer stand-in on http://127.0.0.1:{port}/api/v1.0/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/api/v1.0/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                if (context.Request.HttpMethod != "POST")
                {
                    context.Response.StatusCode = 405;
                }
                else
                {
                    string body = await new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEndAsync();
                    byte[] answer = Encoding.UTF8.GetBytes(Answer(body));
                    context.Response.ContentType = "application/json";
                    await context.Response.OutputStream.WriteAsync(answer);
                }
                context.Response.Close();
            }
        }

        /// <summary>
        /// One call: {method, id, params} in, {id, result, error} out, the error a message.
        /// </summary>
        public string Answer(string body)
        {
            JsonNode id = null;
            try
            {
                JsonNode request = JsonNode.Parse(body);
                id = request["id"]?.DeepClone();
                JsonNode result = Call((string)request["method"], request["params"]?.AsArray() ?? new JsonArray());
                return new JsonObject { ["id"] = id, ["result"] = result, ["error"] = null }.ToJsonString();
            }
            catch (Exception e)
            {
                return new JsonObject { ["id"] = id, ["result"] = null, ["error"] = e.Message }.ToJsonString();
            }
        }

        private JsonNode Call(string method, JsonArray p)
        {
            switch (method)
            {
                case "login":
                    return Login((string)p[0], (string)p[1], (string)p[2] ?? "");
                case "get_devices":
                    return new JsonArray(Account((string)p[1])["devices"].AsArray()
                        .Where(d => (string)d["client"] == (string)p[0])
                        .Select(d => (JsonNode)new JsonObject { ["name"] = (string)d["name"], ["key"] = (string)d["key"] })
                        .ToArray());
                case "register_device":
                    string key = Guid.NewGuid().ToString("N");
                    Account((string)p[2])["devices"].AsArray().Add(new JsonObject { ["name"] = (string)p[0], ["key"] = key, ["client"] = (string)p[1] });
                    return key;
                case "get_playlists":
                    return Account((string)p[0])["playlists"].DeepClone();
                case "get_groups":
                    return Account((string)p[0])["groups"].DeepClone();
                case "get_channels":
                    JsonNode channels = Account((string)p[0])["channels"][((long)p[1]).ToString()];
                    return channels?.DeepClone() ?? throw new InvalidOperationException("unknown playlist");
                case "get_epg_group":
                    return Epg((string)p[0], (int)p[1], (int)p[2]);
                default:
                    throw new InvalidOperationException("unknown method " + method);
            }
        }

        /// <summary>
        /// With no device, an account session; with one of the account's device keys, that
        /// device's token. Both are hashes of the account (and device), so they outlive a restart.
        /// </summary>
        private JsonNode Login(string login, string password, string device)
        {
            JsonNode account = accounts.FirstOrDefault(a => (string)a["login"] == login && (string)a["password"] == password)
                ?? throw new InvalidOperationException("wrong login or password");
            if (device == "")
                return Session(account);
            if (!account["devices"].AsArray().Any(d => (string)d["key"] == device))
                throw new InvalidOperationException("unknown device");
            return Token(account, device);
        }

        private JsonNode Account(string sessionOrToken)
        {
            return accounts.FirstOrDefault(a => Session(a) == sessionOrToken
                    || a["devices"].AsArray().Any(d => Token(a, (string)d["key"]) == sessionOrToken))
                ?? throw new InvalidOperationException("unknown session or token");
        }

        private static string Session(JsonNode account)
        {
            return Hash($"session|{account["login"]}|{account["password"]}");
        }

        private static string Token(JsonNode account, string device)
        {
            return Hash($"token|{account["login"]}|{account["password"]}|{device}");
        }

        private static string Hash(string text)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>
        /// Each listed guide's programmes end to end, repeated from 00:00 UTC start_day days ago
        /// to 24:00 UTC end_day days ahead.
        /// </summary>
        private JsonArray Epg(string ids, int startDay, int endDay)
        {
            var result = new JsonArray();
            DateTime from = DateTime.UtcNow.Date.AddDays(-startDay);
            DateTime to = DateTime.UtcNow.Date.AddDays(endDay + 1);
            foreach (string id in ids.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                JsonArray programmes = guide[id]?.AsArray();
                if (programmes == null || programmes.Count == 0)
                    continue;
                DateTime start = from;
                for (int i = 0; start < to; i++)
                {
                    JsonNode programme = programmes[i % programmes.Count];
                    DateTime stop = start.AddMinutes((int)programme["minutes"]);
                    result.Add(new JsonObject
                    {
                        ["id"] = int.Parse(id),
                        ["start"] = start.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                        ["stop"] = stop.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                        ["title"] = (string)programme["title"],
                        ["desc"] = (string)programme["desc"]
                    });
                    start = stop;
                }
            }
            return result;
        }
    }
}
