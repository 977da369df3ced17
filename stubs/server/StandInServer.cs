// Stand-in for the game's data and time server. GET /<node>.json answers that node of db.json
// (GET /.json the whole document); POST /time answers a NetRecvTime with this machine's clock in
// Unix seconds, or result "fail" for a body it cannot read. It listens on the address that the
// game's config.json names, or on the one given as the first argument.
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

public static class StandInServer
{
    public static void Main(string[] args)
    {
        HttpListener listener = Start(args.Length > 0 ? args[0] : null);
        Console.WriteLine("stand-in server listening on " + listener.Prefixes.First());
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts listening; stop it with Close().</summary>
    public static HttpListener Start(string prefix = null)
    {
        string dir = AppContext.BaseDirectory;
        if (prefix == null)
        {
            var url = new Uri((string)JObject.Parse(File.ReadAllText(Path.Combine(dir, "server-config.json")))["FirebaseDBUrl"]);
            prefix = url.GetLeftPart(UriPartial.Authority) + "/";
        }
        JObject db = JObject.Parse(File.ReadAllText(Path.Combine(dir, "db.json")));
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() => Serve(listener, db)) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(HttpListener listener, JObject db)
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string answer = Answer(context.Request, db, out int status);
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    static string Answer(HttpListenerRequest request, JObject db, out int status)
    {
        status = 200;
        string path = request.Url.AbsolutePath.TrimStart('/');
        if (request.HttpMethod == "POST" && path == "time")
        {
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            try
            {
                if (JObject.Parse(text)["COMMON"] is JObject)
                    return new JObject(
                        new JProperty("COMMON", new JObject(new JProperty("result", "success"))),
                        new JProperty("DATA", new JObject(new JProperty("RES_TIME", new JObject(
                            new JProperty("time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString())))))).ToString();
            }
            catch (Exception) { }
            return "{\"COMMON\":{\"result\":\"fail\"}}";
        }
        if (request.HttpMethod == "GET" && path.EndsWith(".json"))
        {
            string node = path.Substring(0, path.Length - ".json".Length);
            return (node.Length == 0 ? db : db[node] ?? JValue.CreateNull()).ToString();
        }
        status = 404;
        return "null";
    }
}
