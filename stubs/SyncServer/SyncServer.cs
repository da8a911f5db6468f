// Stand-in for the game's settings server: answers POST /game/sync.php with the settings JSON it holds and serves the images it names, on 127.0.0.1.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

namespace SyncServer
{
    public class Server
    {
        readonly HttpListener listener = new HttpListener();
        readonly string settings;

        public Server(int port, string settingsJson = null)
        {
            settings = settingsJson ?? File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.WriteLine("request failed: " + e.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body = null;
            string type = "application/json";
            if (path == "/game/sync.php" && context.Request.HttpMethod == "POST") body = Encoding.UTF8.GetBytes(settings);
            else if (path.EndsWith(".png")) { body = Png(100, 100); type = "image/png"; }
            Console.WriteLine(context.Request.HttpMethod + " " + path + (body == null ? " 404" : " 200"));
            context.Response.StatusCode = body == null ? 404 : 200;
            context.Response.ContentType = type;
            if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        // A plain white PNG of that size.
        static byte[] Png(int width, int height)
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    for (int x = 0; x < width * 3; x++) z.WriteByte(255);
                }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string name, byte[] data)
        {
            byte[] b = new byte[4];
            BigEndian(b, 0, data.Length);
            s.Write(b);
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(name).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            s.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in typed)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BigEndian(b, 0, (int)~crc);
            s.Write(b);
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            Server server = new Server(port);
            server.Start();
            Console.WriteLine("sync server on http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
