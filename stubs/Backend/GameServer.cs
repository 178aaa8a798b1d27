// Stand-in for the game server: the entry pages that name the player's server id, the
// notification navigation page and the push registration endpoint.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Backend
{
    public sealed class GameServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, int> _accounts = new Dictionary<string, int>();

        /// <summary>Each registration accepted, as JSON.</summary>
        public List<string> Registrations { get; } = new List<string>();

        public GameServer(string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                var (status, body) = Answer(context.Request);
                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {status}");
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/html; charset=utf-8";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        (int, string) Answer(HttpListenerRequest request)
        {
            var query = request.QueryString;
            switch (request.HttpMethod + " " + request.Url.AbsolutePath.ToLower())
            {
                case "GET /account/loginguest":
                    return (200, GamePage(UserId("guest:" + query["guestid"]), "Guest"));
                case "GET /account/loginsocial":
                    return (200, GamePage(UserId(query["externalProvider"] + ":" + query["externalUserId"]), query["firstName"]));
                case "GET /home/navigate":
                    return (200, $"<html><body><h1>{WebUtility.HtmlEncode(query["contenttype"])} {WebUtility.HtmlEncode(query["contentValue"])}</h1></body></html>");
                case "POST /api/register":
                    return Register(new StreamReader(request.InputStream).ReadToEnd());
                default:
                    return (404, "<html><body>Not found</body></html>");
            }
        }

        int UserId(string account)
        {
            lock (_accounts)
            {
                if (!_accounts.TryGetValue(account, out var id))
                    _accounts[account] = id = _accounts.Count + 1;
                return id;
            }
        }

        static string GamePage(int userId, string name) =>
            $"<html><body><h1>Beat My Team: {WebUtility.HtmlEncode(name)}</h1><input type=\"hidden\" id=\"userHidden\" value=\"{userId}\"></body></html>";

        (int, string) Register(string json)
        {
            try
            {
                var root = JsonDocument.Parse(json).RootElement;
                if (!string.IsNullOrEmpty(root.GetProperty("InstallationId").GetString()) && !string.IsNullOrEmpty(root.GetProperty("Handle").GetString()))
                {
                    lock (Registrations)
                        Registrations.Add(json);
                    Console.WriteLine($"registered: {json}");
                    return (200, "");
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException) { }
            return (400, "");
        }

        public void Dispose() => _listener.Close();
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            using var server = new GameServer(prefix);
            Console.WriteLine($"game server on {prefix}");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
