// Stand-in for the game's update server, which is not here: it answers on the loopback address
// only, from the two files it is given: request.php with the manifest ({"dataversion": N}), and
// /<data file's name> (the game asks for Archery_config.db) with the LZMA data file.
// Run: dotnet run --project stubs/UpdateServer -- <manifest.json> <Archery_config.db> [port, 8765]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

public sealed class UpdateServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string manifestPath;
    private readonly string dataPath;

    public UpdateServer(string manifestPath, string dataPath, int port = 0)
    {
        this.manifestPath = manifestPath;
        this.dataPath = dataPath;
        Port = port != 0 ? port : FreePort();
        listener.Prefixes.Add(Address + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public int Port { get; }

    public string Address
    {
        get { return "http://127.0.0.1:" + Port; }
    }

    private static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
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
            catch (Exception)
            {
                return;
            }
            Answer(context);
        }
    }

    private void Answer(HttpListenerContext context)
    {
        using (HttpListenerResponse response = context.Response)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path != "/request.php" && path != "/" + Path.GetFileName(dataPath))
            {
                response.StatusCode = 404;
                return;
            }
            byte[] body = File.ReadAllBytes(path == "/request.php" ? manifestPath : dataPath);
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }

    public void Dispose()
    {
        listener.Close();
    }

    public static void Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: UpdateServer <manifest.json> <Archery_config.db> [port]");
            Environment.Exit(2);
        }
        using (UpdateServer server = new UpdateServer(args[0], args[1], args.Length > 2 ? int.Parse(args[2]) : 8765))
        {
            Console.WriteLine("Serving " + server.Address + "/request.php and /" + Path.GetFileName(args[1]) + "; press Ctrl+C to stop.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
