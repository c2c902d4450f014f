// Stand-in for the game's servers: the score service (/scores/reportScore, /scores/getAchievements,
// /scores/reportAchievement), which keeps what it is sent, and the receipt validator (any other
// path), which refuses every receipt. A small HTTP server on 127.0.0.1 at a free port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;

public sealed class ServiceStandIn : IDisposable
{
    const string Ok = "{\"error\":{\"code\":0,\"message\":\"\"}}";
    readonly HttpListener _listener = new HttpListener();

    /// <summary>Each request as it came: the path and the form's fields.</summary>
    public readonly List<(string path, Dictionary<string, string> form)> Requests = new List<(string, Dictionary<string, string>)>();
    /// <summary>The progress kept per achievement id, and the best score per leaderboard id.</summary>
    public readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
    public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
    /// <summary>Set by a test: the next request is answered with a server error.</summary>
    public bool FailNext;
    /// <summary>What the validator answers: the ids that passed, none by default.</summary>
    public string ValidatorReply = "[]";

    public ServiceStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port;
        _listener.Prefixes.Add(Url + "/");
        _listener.Start();
        _listener.BeginGetContext(Serve, null);
    }

    public string Url { get; }

    void Serve(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = _listener.EndGetContext(result);
            _listener.BeginGetContext(Serve, null);
        }
        catch (Exception)
        {
            return;
        }
        string body;
        using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
        var form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('='))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));
        string reply;
        lock (this)
        {
            Requests.Add((context.Request.Url.AbsolutePath, form));
            reply = Answer(context.Request.Url.AbsolutePath, form);
        }
        var bytes = Encoding.UTF8.GetBytes(reply);
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    string Answer(string path, Dictionary<string, string> form)
    {
        if (FailNext)
        {
            FailNext = false;
            return "{\"error\":{\"code\":500,\"message\":\"server error\"}}";
        }
        switch (path)
        {
            case "/scores/reportScore":
                var score = long.Parse(form["score"]);
                Scores[form["leaderboard_id"]] = Scores.TryGetValue(form["leaderboard_id"], out var best) ? Math.Max(best, score) : score;
                return Ok;
            case "/scores/reportAchievement":
                Achievements[form["achievement_id"]] = double.Parse(form["percent_complete"], System.Globalization.CultureInfo.InvariantCulture);
                return Ok;
            case "/scores/getAchievements":
                var list = Achievements.Select(a => new { achievement_id = a.Key, percent_completed = a.Value });
                return JsonConvert.SerializeObject(new { response = new { achievements = list }, error = new { code = 0, message = "" } });
            default:
                return ValidatorReply;
        }
    }

    public void Dispose() => _listener.Close();
}
