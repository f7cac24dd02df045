// Stand-in for the game server: HTTP on 127.0.0.1. It answers ServerConnection's startup message with
// the settings and version read from a JSON file, and prints each event it receives.
// Usage: GameServer PORT SETTINGS_FILE
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class GameServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Game server on 127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port, string settingsFile)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() => Serve(listener, settingsFile));
        return listener;
    }

    static async Task Serve(HttpListener listener, string settingsFile)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string answer = "{}";
            if (path == "/startup")
            {
                Console.WriteLine("Server: startup " + body);
                answer = File.ReadAllText(settingsFile);
            }
            else if (path.StartsWith("/event/"))
            {
                Console.WriteLine("Server: event " + path.Substring(7) + " " + body);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
