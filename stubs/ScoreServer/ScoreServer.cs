// Plain stand-in for the studio's score server (a game's server is not rebuilt), listening on
// loopback. It reads the request parameter "a" as the game writes it (hex of the text XORed with the
// game's key, fields split by ';'), hands out user and app ids, and keeps each user's best per
// leaderboard in scores.txt in the folder it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class ScoreServer
{
    const string Key = "YOUR_XOR_KEY";
    readonly string file;
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
    readonly List<string> apps = new List<string>();
    int lastUserId = 1000;

    /// <summary>The address it listens on, "127.0.0.1:port".</summary>
    public string Address { get; private set; }

    public ScoreServer(string folder)
    {
        Directory.CreateDirectory(folder);
        file = Path.Combine(folder, "scores.txt");
        if (File.Exists(file))
        {
            foreach (string[] f in File.ReadAllLines(file).Select(l => l.Split('\t')))
            {
                if (f[0] == "user") lastUserId = int.Parse(f[1]);
                else if (f[0] == "app") apps.Add(f[1]);
                else Board(f[1])[f[2]] = long.Parse(f[3]);
            }
        }
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Address = "127.0.0.1:" + port;
        listener.Prefixes.Add("http://" + Address + "/");
        listener.Start();
        listener.BeginGetContext(OnRequest, null);
    }

    Dictionary<string, long> Board(string id)
    {
        if (!boards.TryGetValue(id, out var board))
            boards[id] = board = new Dictionary<string, long>();
        return board;
    }

    void OnRequest(IAsyncResult result)
    {
        HttpListenerContext context;
        try { context = listener.EndGetContext(result); }
        catch (Exception) { return; }
        listener.BeginGetContext(OnRequest, null);
        string answer;
        lock (boards)
            answer = Answer(context.Request.Url.AbsolutePath.TrimStart('/'), Decode(context.Request.QueryString["a"] ?? string.Empty).Split(';'));
        Console.WriteLine("score server: " + context.Request.Url.AbsolutePath + " answers " + answer);
        byte[] body = Encoding.UTF8.GetBytes(answer ?? string.Empty);
        context.Response.StatusCode = answer == null ? 404 : 200;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static string Decode(string hex)
    {
        var sb = new StringBuilder();
        for (int i = 0; i + 1 < hex.Length; i += 2)
            sb.Append((char)(Convert.ToByte(hex.Substring(i, 2), 16) ^ Key[(i / 2) % Key.Length]));
        return sb.ToString();
    }

    string Answer(string page, string[] f)
    {
        switch (page)
        {
            case "pb_listener2.php": // user;unique id;key;device;os;app;version;run time[;;bundle;title]
                string user = f[0] == "0" ? (++lastUserId).ToString() : f[0];
                string app = f[5];
                if (app == "0" && f.Length > 9)
                {
                    if (!apps.Contains(f[9]))
                        apps.Add(f[9]);
                    app = (apps.IndexOf(f[9]) + 1).ToString();
                }
                Save();
                return "1," + user + ",,," + app;
            case "report_score_listener.php": // board;app;key;platform;user;score[;1 when lower is better]
                bool lowerBetter = f.Length > 6 && f[6] == "1";
                var board = Board(f[0]);
                long score = long.Parse(f[5]);
                if (!board.TryGetValue(f[4], out long best) || (lowerBetter ? score < best : score > best))
                    board[f[4]] = score;
                Save();
                return Rank(board, f[4], lowerBetter);
            case "retrieve_score_listener.php": // board;user;key[;1]
                return Rank(Board(f[0]), f[1], f.Length > 3 && f[3] == "1");
        }
        return null;
    }

    static string Rank(Dictionary<string, long> board, string user, bool lowerBetter)
    {
        if (!board.TryGetValue(user, out long best))
            return "0,0,0";
        int better = board.Values.Count(v => lowerBetter ? v < best : v > best);
        return (better + 1) + "," + best + "," + board.Count;
    }

    void Save()
    {
        var lines = new List<string> { "user\t" + lastUserId };
        lines.AddRange(apps.Select(a => "app\t" + a));
        lines.AddRange(boards.SelectMany(b => b.Value.Select(u => "score\t" + b.Key + "\t" + u.Key + "\t" + u.Value)));
        File.WriteAllLines(file, lines);
    }
}
