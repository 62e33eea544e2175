// Stand-in for the game's account service: a small HTTP server on HttpListener that answers the
// calls PRITEVIOServiceHelper makes, in the XML its XmlSerializer reads. Data lives in memory
// while it runs. Start it with the address to listen at, for example
//   dotnet run --project stubs/AccountService -- http://127.0.0.1:5080/
// It reads no input and runs until it is interrupted (Ctrl+C) or killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

public class AccountService {
	class Account {
		public string NBBUID;
		public string UserName;
		public string Password;
		public string Token;
		public XElement Achievements;
	}

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	readonly object gate = new object();

	public static void Main (string[] args) {
		AccountService service = new AccountService();
		service.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
		Console.WriteLine("Account service listening at " + service.listener.Prefixes.First() + "; stop it with Ctrl+C or kill.");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start (string prefix) {
		listener.Prefixes.Add(prefix);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop () {
		listener.Close();
	}

	void Serve () {
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			int status = 200;
			XElement answer;
			try {
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				lock (gate) {
					answer = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath.TrimEnd('/').Split('/'), context.Request.Headers["X-Token"], body, ref status);
				}
			} catch (Exception e) {
				status = 400;
				answer = Error(e.Message);
			}
			Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/xml";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	static XElement Error (string message) {
		return new XElement("Error", new XElement("Message", message));
	}

	// Routes by the last parts of the path; what comes before them is whatever the game's setting names.
	XElement Answer (string method, string[] path, string token, string body, ref int status) {
		string last = path[path.Length - 1];
		string beforeLast = path.Length > 1 ? path[path.Length - 2] : "";
		if (method == "PUT" && last == "account") {
			return LogIn(XElement.Parse(body), ref status);
		}
		if (method == "PUT" && last == "SocialAccount") {
			return LogInSocial(XElement.Parse(body).Value, ref status);
		}
		if (method == "GET" && beforeLast == "Achievement") {
			Account account = accounts.Values.FirstOrDefault(a => a.NBBUID == last);
			if (account == null || token == null || account.Token != token) {
				status = 401;
				return Error("Your session has expired.");
			}
			return account.Achievements ?? new XElement("AchievementSet", new XElement("NBBUID", account.NBBUID));
		}
		if (method == "PUT" && last == "Achievement") {
			Account account = accounts.Values.FirstOrDefault(a => token != null && a.Token == token);
			if (account == null) {
				status = 401;
				return Error("Your session has expired.");
			}
			XElement set = XElement.Parse(body);
			account.Achievements = new XElement("AchievementSet", set.Elements().Select(e => new XElement(e.Name.LocalName, e.Value)));
			return new XElement("string", "Achievements saved.");
		}
		status = 404;
		return Error("No such call: " + method + " " + string.Join("/", path));
	}

	// A new user name is registered with its password; a known one must bring the same password.
	XElement LogIn (XElement user, ref int status) {
		string userName = Child(user, "UserName");
		string password = Child(user, "Password");
		if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password)) {
			status = 400;
			return Error("Username and password are required.");
		}
		Account account;
		if (!accounts.TryGetValue("user:" + userName, out account)) {
			account = new Account { NBBUID = Guid.NewGuid().ToString("N"), UserName = userName, Password = password };
			accounts["user:" + userName] = account;
		} else if (account.Password != password) {
			status = 401;
			return Error("The user name or password is incorrect.");
		}
		return Session(account);
	}

	// The account of the Facebook user named in the login result's text, made on first use.
	XElement LogInSocial (string facebookResult, ref int status) {
		Match id = Regex.Match(facebookResult, "\"user_id\"\\s*:\\s*\"([^\"]+)\"");
		if (!id.Success) {
			status = 401;
			return Error("The Facebook login could not be read.");
		}
		Account account;
		if (!accounts.TryGetValue("facebook:" + id.Groups[1].Value, out account)) {
			account = new Account { NBBUID = Guid.NewGuid().ToString("N"), UserName = "facebook-" + id.Groups[1].Value };
			accounts["facebook:" + id.Groups[1].Value] = account;
		}
		return Session(account);
	}

	static XElement Session (Account account) {
		account.Token = Guid.NewGuid().ToString("N");
		return new XElement("User", new XElement("NBBUID", account.NBBUID), new XElement("UserName", account.UserName), new XElement("Token", account.Token));
	}

	static string Child (XElement parent, string name) {
		XElement child = parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
		return child == null ? null : child.Value;
	}
}
