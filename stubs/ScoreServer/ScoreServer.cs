// Stand-in for the game's score web service (ws.php), which is not rebuilt: the three methods that
// the scripts call, with the users kept in memory, on 127.0.0.1 at the port given as argument.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class ScoreServer {
	private class User {
		public string name;
		public string surname;
		public string email;
		public int score;
	}

	private readonly Dictionary<string, User> users = new Dictionary<string, User>();
	private readonly HttpListener listener = new HttpListener();

	public static void Main(string[] args) {
		ScoreServer server = new ScoreServer(int.Parse(args[0]));
		Console.WriteLine("Score service at " + server.Url);
		server.Serve().Wait();
	}

	public string Url { get; }

	public ScoreServer(int port) {
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Url = "http://127.0.0.1:" + port + "/ws.php";
	}

	// Answers one request at a time, until the program ends.
	public async Task Serve() {
		while (true) {
			HttpListenerContext context = await listener.GetContextAsync();
			if (context.Request.Url.AbsolutePath == "/ws.php") {
				byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(context.Request.QueryString)));
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(body);
			} else {
				context.Response.StatusCode = 404;
			}
			context.Response.Close();
		}
	}

	private object Answer(NameValueCollection query) {
		string id = query["fb_id"] ?? "";
		User user;
		switch (query["method"]) {
		case "saveUser":
			if (!users.TryGetValue(id, out user)) {
				users[id] = user = new User();
			}
			user.name = query["name"];
			user.surname = query["surname"];
			user.email = query["email"];
			return new { code = 200 };
		case "sendScore":
			if (!users.TryGetValue(id, out user)) {
				return new { code = 404 };
			}
			user.score = int.Parse(query["score"]);
			return new { code = 200 };
		case "getLeaderboard":
			return new { code = 200, content = users.Values.OrderByDescending(u => u.score).Select(u => new { u.name, u.surname, u.score }) };
		default:
			return new { code = 400 };
		}
	}
}
