// Stand-in for the school's sign-in server: the two form endpoints the game posts to, with
// accounts kept in memory. Not the real server; nothing is canned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class Server
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string[]> accounts = new Dictionary<string, string[]>(); // username -> { password, userId }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 3000;
        Start(port);
        Console.WriteLine("Sign-in server stand-in on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts listening on 127.0.0.1:port and answers requests in the background.</summary>
    public static Server Start(int port)
    {
        Server server = new Server();
        server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.listener.Prefixes.Add("http://localhost:" + port + "/");
        server.listener.Start();
        new Thread(server.Listen) { IsBackground = true }.Start();
        return server;
    }

    public void Stop()
    {
        listener.Close();
    }

    void Listen()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            Answer(context);
        }
    }

    void Answer(HttpListenerContext context)
    {
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        Dictionary<string, string> fields = new Dictionary<string, string>();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = pair.Split('=', 2);
            fields[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
        }
        string path = context.Request.Url.AbsolutePath;
        object answer;
        lock (accounts)
        {
            if (context.Request.HttpMethod == "POST" && path == "/student/api/v3/signup")
                answer = SignUp(Field(fields, "username"), Field(fields, "password"));
            else if (context.Request.HttpMethod == "POST" && path == "/student/api/v3/login")
                answer = LogIn(Field(fields, "username"), Field(fields, "password"));
            else
                answer = null;
        }
        if (answer == null)
            context.Response.StatusCode = 404;
        byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "Not found" : JsonSerializer.Serialize(answer));
        context.Response.ContentType = answer == null ? "text/plain" : "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static string Field(Dictionary<string, string> fields, string name)
    {
        return fields.TryGetValue(name, out string value) ? value : string.Empty;
    }

    object SignUp(string username, string password)
    {
        if (username == string.Empty || password == string.Empty)
            return Error("Username and password are required [400]");
        if (accounts.ContainsKey(username))
            return Error("Username already taken [403]");
        string userId = Guid.NewGuid().ToString("N");
        accounts[username] = new[] { password, userId };
        return new Dictionary<string, object> { { "success", true }, { "userId", userId } };
    }

    object LogIn(string username, string password)
    {
        if (!accounts.TryGetValue(username, out string[] account))
            return Error("Unknown username [404]");
        if (account[0] != password)
            return Error("Wrong password [401]");
        return new Dictionary<string, object> { { "success", true }, { "userId", account[1] } };
    }

    static object Error(string error)
    {
        return new Dictionary<string, object> { { "success", false }, { "error", error } };
    }
}
