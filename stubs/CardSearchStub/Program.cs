// Stand-in for the card search service (not the real one): "CardSearchStub PORT" answers
// GET /v1/cards?name=N&language=L on 127.0.0.1:PORT with {"cards":[…]}, the cards of its own
// cards.json whose name contains N (ignoring case), with image addresses made absolute, and
// serves the image files under /images/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

static class Program
{
    static void Main(string[] args)
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        string baseUrl = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8007") + "/";
        JArray cards = JArray.Parse(File.ReadAllText(Path.Combine(dir, "cards.json"), Encoding.UTF8));
        var http = new HttpListener();
        http.Prefixes.Add(baseUrl);
        http.Start();
        Console.WriteLine("listening on " + baseUrl);
        while (true)
        {
            HttpListenerContext c = http.GetContext();
            string path = c.Request.Url.AbsolutePath;
            Console.WriteLine(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery);
            Console.Out.Flush();
            byte[] body;
            if (path.EndsWith("/v1/cards"))
            {
                // Only name is read and language is ignored, so only each card's own name is
                // matched. With language set, the real service searches that language's printed
                // names.
                string name = c.Request.QueryString["name"] ?? "";
                var found = new JArray(cards.Where(card => ((string)card["name"]).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0).Select(card => Absolute((JObject)card.DeepClone(), baseUrl)));
                body = Encoding.UTF8.GetBytes(new JObject { ["cards"] = found }.ToString());
                c.Response.ContentType = "application/json";
            }
            else if (path.StartsWith("/images/") && File.Exists(Path.Combine(dir, "images", Path.GetFileName(path))))
            {
                body = File.ReadAllBytes(Path.Combine(dir, "images", Path.GetFileName(path)));
                c.Response.ContentType = "image/jpeg";
            }
            else
            {
                c.Response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("not found");
            }
            c.Response.OutputStream.Write(body, 0, body.Length);
            c.Response.Close();
        }
    }

    static JObject Absolute(JObject card, string baseUrl)
    {
        foreach (JObject o in new[] { card }.Concat((card["foreignNames"] as JArray ?? new JArray()).OfType<JObject>()))
        {
            if (o["imageUrl"] != null) o["imageUrl"] = baseUrl + (string)o["imageUrl"];
        }
        return card;
    }
}
