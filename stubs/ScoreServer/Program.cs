// Stand-in for the game's online score server (http://scores.example), which can't be had here.
// It listens on 127.0.0.1 at the port given as its one argument and is reached as the game's
// HTTP proxy (http_proxy), so it answers the absolute-URL requests a proxy receives. Scores are
// kept in memory while it runs; each answer lists entries written name!score^.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

var scores = new List<(string Name, int Score)>();
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("Score server stand-in on 127.0.0.1:" + args[0]);

while (true)
{
    using TcpClient client = listener.AcceptTcpClient();
    client.ReceiveTimeout = 5000;
    try
    {
        NetworkStream stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.UTF8);
        string target = reader.ReadLine().Split(' ')[1];
        while (reader.ReadLine() is string header && header != "")
        {
        }

        var url = new Uri(new Uri("http://scores.example/"), target);
        var query = HttpUtility.ParseQueryString(url.Query);
        string status = "200 OK";
        IEnumerable<(string Name, int Score)> listed = [];
        switch (url.AbsolutePath)
        {
            case "/getscores.php":
                listed = scores.OrderByDescending(entry => entry.Score).Take(10);
                break;
            case "/submitscore.php":
                scores.Add((query["name"], int.Parse(query["score"])));
                break;
            case "/getclosescores.php":
                int least = int.Parse(query["score"]);
                listed = scores.Where(entry => entry.Score >= least).OrderByDescending(entry => entry.Score);
                break;
            default:
                status = "404 Not Found";
                break;
        }

        byte[] body = Encoding.UTF8.GetBytes(string.Concat(listed.Select(entry => entry.Name + "!" + entry.Score + "^")));
        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(head);
        stream.Write(body);
    }
    catch (Exception e)
    {
        Console.WriteLine("Bad request: " + e.Message);
    }
}
