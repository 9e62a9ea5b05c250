// Stand-in for the game's web servers: an HTTP proxy on loopback answering with files from a data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    public class GameServer : IDisposable
    {
        readonly TcpListener listener;
        readonly string dataDir;
        public int Port { get; }
        public List<string> Log { get; } = new List<string>();

        public static void Main(string[] args)
        {
            int port = 8080;
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            using (GameServer server = Start(data, port))
            {
                Console.WriteLine("listening on http://127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static GameServer Start(string dataDir, int port = 0)
        {
            return new GameServer(dataDir, port);
        }

        GameServer(string dataDir, int port)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                // A thread of its own: Serve blocks on the socket, and pool threads are what the
                // clients in the same process need to send their requests.
                new Thread(() =>
                {
                    try
                    {
                        using (client)
                        using (NetworkStream stream = client.GetStream())
                            Serve(stream);
                    }
                    catch (Exception e) { Write("error: " + e.Message); }
                }) { IsBackground = true }.Start();
            }
        }

        void Serve(NetworkStream stream)
        {
            string[] request = ReadLine(stream).Split(' ');
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); line != ""; line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            if (request.Length < 2) return;
            string method = request[0], target = request[1];
            // A CONNECT, which an HTTP proxy answers with 200 to open an HTTPS tunnel, is logged
            // and refused with 404 here, so only plain-HTTP requests reach the data folder.
            if (method == "CONNECT")
            {
                Write("CONNECT " + target);
                Answer(stream, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            if (headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
            // The body is read only by Content-Length; a chunked body, which HTTP/1.1 allows, is
            // not decoded, and a request without the header counts as empty.
            byte[] body = new byte[headers.TryGetValue("Content-Length", out string len) ? int.Parse(len) : 0];
            stream.ReadExactly(body);

            Uri uri = new Uri(target.StartsWith("/") ? "http://" + headers["Host"] + target : target);
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            Dictionary<string, string> values = new Dictionary<string, string>();
            ParseQuery(uri.Query.TrimStart('?'), values, null);
            headers.TryGetValue("Content-Type", out string type);
            if (type != null && type.StartsWith("application/x-www-form-urlencoded"))
                ParseQuery(Encoding.UTF8.GetString(body), values, fields);
            else if (type != null && type.StartsWith("multipart/form-data"))
                ParseMultipart(body, type.Substring(type.IndexOf("boundary=") + 9).Trim('"'), values, fields);

            StringBuilder line1 = new StringBuilder(method + " " + uri.AbsoluteUri);
            foreach (KeyValuePair<string, string> f in fields) line1.Append(' ').Append(f.Key).Append('=').Append(f.Value);
            Write(line1.ToString());

            string path = Path.GetFullPath(Path.Combine(dataDir, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/')));
            if (values.TryGetValue("action", out string action)) path += "." + action;
            if (path.StartsWith(dataDir + Path.DirectorySeparatorChar) && File.Exists(path))
                Answer(stream, 200, path.EndsWith(".png") ? "image/png" : "text/plain; charset=utf-8", File.ReadAllBytes(path));
            else
                Answer(stream, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
                if (b != '\r') sb.Append((char)b);
            return sb.ToString();
        }

        static void ParseQuery(string query, Dictionary<string, string> values, List<KeyValuePair<string, string>> fields)
        {
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                string name = Unescape(kv[0]), value = kv.Length > 1 ? Unescape(kv[1]) : "";
                values[name] = value;
                if (fields != null) fields.Add(new KeyValuePair<string, string>(name, value));
            }
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        // Bytes map one to one onto Latin-1 chars, so string offsets are byte offsets.
        static void ParseMultipart(byte[] body, string boundary, Dictionary<string, string> values, List<KeyValuePair<string, string>> fields)
        {
            string text = Encoding.Latin1.GetString(body);
            foreach (string part in text.Split("--" + boundary))
            {
                int split = part.IndexOf("\r\n\r\n");
                if (split < 0) continue;
                string head = part.Substring(0, split);
                string content = part.Substring(split + 4);
                if (content.EndsWith("\r\n")) content = content.Substring(0, content.Length - 2);
                string name = HeadParam(head, "name"), file = HeadParam(head, "filename");
                if (name == null) continue;
                string value = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(content));
                if (file == null) values[name] = value;
                fields.Add(new KeyValuePair<string, string>(name, file == null ? value : "<" + file + "> (" + content.Length + " bytes)"));
            }
        }

        static string HeadParam(string head, string key)
        {
            foreach (string p in head.Split(';', '\n'))
            {
                string t = p.Trim();
                if (t.StartsWith(key + "=")) return t.Substring(key.Length + 1).Trim('"');
            }
            return null;
        }

        static void Answer(NetworkStream stream, int status, string type, byte[] body)
        {
            // Every reply carries Connection: close, and the connection ends after one request
            // where HTTP/1.1 would keep it open; any status but 200 gets the reason Not Found.
            string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
                + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(body);
        }

        void Write(string line)
        {
            lock (Log) Log.Add(line);
            Console.WriteLine(line);
        }
    }
}
