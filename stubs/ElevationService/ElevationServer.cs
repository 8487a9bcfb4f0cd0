// Stand-in for the elevation-api.io web service (https://elevation-api.io/api/elevation?points=(lat,lon),...).
// Register reads elevation samples from a text file and routes requests for that host to an HttpListener on
// 127.0.0.1, which answers each requested point with the elevation of the nearest sample.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ElevationService
{
    public static class ElevationServer
    {
        static readonly object gate = new object();
        static volatile double[][] samples = new double[0][];
        static int port;

        /// <summary>
        /// Loads the samples, one "latitude longitude elevation" per line (blank lines and # comments are
        /// skipped), and sends requests for https://elevation-api.io/ to the loopback server. Later calls
        /// replace the samples; the server is started once.
        /// </summary>
        public static void Register(string samplesPath)
        {
            samples = File.ReadAllLines(samplesPath)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray())
                .ToArray();
            lock (gate)
            {
                if (port != 0) return;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                new Thread(() => Serve(listener)) { IsBackground = true }.Start();
                WebRequest.RegisterPrefix("https://elevation-api.io/", new Creator());
            }
        }

        class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                var request = (HttpWebRequest)WebRequest.CreateDefault(new Uri("http://127.0.0.1:" + port + uri.PathAndQuery));
                request.Proxy = null; // loopback only, never through a proxy
                request.KeepAlive = false;
                return request;
            }
        }

        static void Serve(HttpListener listener)
        {
            while (true)
            {
                var context = listener.GetContext();
                var response = context.Response;
                try
                {
                    var body = Encoding.UTF8.GetBytes(Answer(context.Request.Url.Query));
                    response.ContentType = "application/json";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception)
                {
                    response.StatusCode = 400;
                }
                finally { response.Close(); }
            }
        }

        /// <summary>{"elevations":[{"lat":..,"lon":..,"elevation":..},...]} for the points of the query, in order.</summary>
        static string Answer(string query)
        {
            string points = query.TrimStart('?').Split('&')
                .Where(p => p.StartsWith("points=")).Select(p => Uri.UnescapeDataString(p.Substring(7))).Single();
            var known = samples;
            var entries = Regex.Matches(points, @"\(([^,()]+),([^,()]+)\)").Cast<Match>().Select(m =>
            {
                double lat = double.Parse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                double lon = double.Parse(m.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
                double[] nearest = known.OrderBy(s => (s[0] - lat) * (s[0] - lat) + (s[1] - lon) * (s[1] - lon)).First();
                return "{\"lat\":" + Num(lat) + ",\"lon\":" + Num(lon) + ",\"elevation\":" + Num(nearest[2]) + "}";
            });
            return "{\"elevations\":[" + string.Join(",", entries) + "]}";
        }

        static string Num(double d) => d.ToString("R", CultureInfo.InvariantCulture);
    }
}
