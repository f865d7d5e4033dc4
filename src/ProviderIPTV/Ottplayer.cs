/*
 * Client for a JSON-RPC style API. Each public method wraps its arguments in an object with
 * method, id and params, Send serializes it and POSTs it to the shared endpoint, and the reply is
 * deserialized into one of the nested result classes. Transport failures are logged to the console
 * and reach the caller as null, or as an empty device list from GetDevices. The nested classes
 * mirror the reply shape: a Result payload beside Id and, in some of them, Error.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ProviderIPTV
{
    public class Ottplayer
    {
        /// <summary>
        /// Shared by all instances; every request is POSTed to this one URL, which the
        /// OTTPLAYER_ENDPOINT environment variable replaces when it is set.
        /// </summary>
        private static string endpoint = Environment.GetEnvironmentVariable("OTTPLAYER_ENDPOINT") ?? "https://api.ottplayer.tv:9000/api/v1.0/";


        public async Task<ResponseLogin> Login(string _login, string _password, string device = "")
        {
            // The @ prefix lets the C# keyword params serve as a member name; Newtonsoft writes it
            // as "params", giving a body like
            // {"method":"login","id":1,"params":[login,password,device]}.
            var data = new
            {
                method = "login",
                id = 1,
                @params = new[] { _login, _password, device }
            };

            try
            {
                // Send already catches HttpRequestException and returns an empty string, which
                // Newtonsoft deserializes to null, so a failed request reaches the caller as null
                // through that path.
                string answer = await Send(data);
                return JsonConvert.DeserializeObject<ResponseLogin>(answer);
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }
        public async Task<ResponsePlaylists> GetPlaylists(string _session_device)
        {
            var data = new
            {
                method = "get_playlists",
                id = 1,
                @params = new[] { _session_device }
            };

            try
            {
                string answer = await Send(data);

                // Result stays null when the reply carries no result member.
                return JsonConvert.DeserializeObject<ResponsePlaylists>(answer);
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }

        public async Task<Channels> GetChannels(string _session_device, long _playlist_id)
        {
            // object[] is needed because the params mix a string and a long, which a typed array
            // cannot hold.
            var data = new
            {
                method = "get_channels",
                id = 1,
                @params = new object[] { _session_device, _playlist_id }
            };

            try
            {
                string answer = await Send(data);
                return JsonConvert.DeserializeObject<Channels>(answer);
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }
        public async Task<Groups> GetGroups(string _session_device)
        {
            var data = new
            {
                method = "get_groups",
                id = 1,
                @params = new object[] { _session_device }
            };

            try
            {
                string answer = await Send(data);
                return JsonConvert.DeserializeObject<Groups>(answer);
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }
        public async Task<Devices> GetDevices(string _session_login)
        {
            try
            {
                // Devices are fetched once per client type, in this fixed order, and the second
                // params slot carries the session string.
                var clients = new List<string> { "playzy", "unknown", "android", "W_Phone" };
                // Id 3 is set locally on the merged object and is not taken from any reply.
                var mergedDevices = new Devices { Id = 3, Result = new List<DevicesElement>() };

                foreach (var client in clients)
                {
                    var data = new
                    {
                        method = "get_devices",
                        id = 1,
                        @params = new object[] { client, _session_login }
                    };

                    string answer = await Send(data);
                    var devices = JsonConvert.DeserializeObject<Devices>(answer);
                    // A failed or empty reply deserializes to null or lacks Result and is skipped,
                    // so for example replies of 2, 0 and 1 devices give a merged list of 3, in
                    // client order.
                    if (devices?.Result != null)
                        mergedDevices.Result.AddRange(devices.Result);
                    // Spaces requests 300 ms apart; the wait also runs after the last client, so a
                    // full pass takes at least 1.2 seconds.
                    await Task.Delay(300);
                }

                return mergedDevices;
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }


        public async Task<Epg> GetEpg(List<string> channel_ids, int start_day, int end_day)
        {
            try
            {
                // The ids travel as one comma-separated string, e.g. ["5","12"] becomes "5,12"; an
                // empty list gives an empty string, and a null list makes string.Join throw
                // ArgumentNullException, which the catch below does not handle.
                string channelIdsStr = string.Join(",", channel_ids);
                var data = new
                {
                    method = "get_epg_group",
                    id = 1,
                    @params = new object[] { channelIdsStr, start_day, end_day }
                };

                string answer = await Send(data);
                return JsonConvert.DeserializeObject<Epg>(answer);
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }


        public async Task<NewDevice> AddDevices(string _session_login, string _device_name)
        {
            // register_device takes the device name first, then the fixed client "playzy", then
            // the session string, whereas get_devices puts the client first.
            var data = new
            {
                method = "register_device",
                id = 1,
                @params = new object[] { _device_name, "playzy", _session_login }
            };

            try
            {
                string answer = await Send(data);
                return JsonConvert.DeserializeObject<NewDevice>(answer);
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Shared transport for every request: the body is UTF-8 JSON, the Accept header asks for
        /// JSON, and the reply body comes back as a string.
        /// </summary>
        private async Task<string> Send(object data)
        {
            var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            // A new HttpClient is created and disposed on each call, so no connection or header
            // state carries across requests.
            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

            try
            {
                using var response = await httpClient.PostAsync(endpoint, content);
                // Non-2xx statuses throw HttpRequestException here, which the catch below turns
                // into an empty string along with network errors.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException e)
            {
                Console.WriteLine("Request error: " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Newtonsoft matches JSON keys to these properties ignoring case, so Id and Result bind
        /// whether the reply spells them in lower or upper case; Error is object so any JSON shape
        /// it holds is accepted.
        /// </summary>
        public class ResponseLogin
        {
            public long Id { get; set; }
            public string Result { get; set; }
            public object Error { get; set; }
        }

        public class ResponsePlaylists
        {
            public long Id { get; set; }
            public List<PlaylistElement> Result { get; set; }
            public object Error { get; set; }
        }

        public class PlaylistElement
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
            public bool HaveArchive { get; set; }
            public string Source { get; set; }
        }

        public class Channels
        {
            /// <summary>
            /// The lowercase name still binds to an Id or id key because matching ignores case.
            /// </summary>
            public long id { get; set; }
            public List<ChannelElement> Result { get; set; }
        }

        public class ChannelElement
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// Names with underscores such as Group_id and Epg_id bind only to keys spelled with
            /// the underscore, in any letter case.
            /// </summary>
            public long Group_id { get; set; }
            public string Href { get; set; }
            public string Type { get; set; }
            public string Pict { get; set; }
            public int Order { get; set; }
            public bool Adult { get; set; }
            public int Epg_id { get; set; }
            public string Uuid { get; set; }
            public string Epg { get; set; }

        }

        public class Groups
        {
            public long Id { get; set; }
            public List<GroupElement> Result { get; set; }
        }
        public class GroupElement
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string Title { get; set; }
        }

        public class Devices
        {
            public long Id { get; set; }
            public List<DevicesElement> Result { get; set; }
        }
        public class Epg
        {
            public int Id { get; set; }
            public List<EpgItem> Result { get; set; }
        }
        public class EpgItem
        {
            public int Id { get; set; }
            /// <summary>
            /// Start and Stop stay as raw strings; no time parsing happens here.
            /// </summary>
            public string Start { get; set; }
            public string Stop { get; set; }
            public string Title { get; set; }
            public string Desc { get; set; }
        }

        public class DevicesElement
        {
            public string Name { get; set; }
            public string Key { get; set; }
        }

        public class NewDevice
        {
            public long Id { get; set; }
            public string Result { get; set; }
            /// <summary>
            /// Error is typed as string here, whereas the login and playlist replies hold it as
            /// object.
            /// </summary>
            public string Error { get; set; }
        }
    }


}
