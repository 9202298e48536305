// Stand-in for the game's backend server (GameStatus routes) and the program that starts it beside the realtime database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

namespace Stubs.Server
{
    public static class Servers
    {
        private static readonly List<HttpListener> m_listeners = new List<HttpListener>();

        public static (string backendUrl, string databaseUrl) Start(int backendPort = 0, int databasePort = 0)
        {
            Stop();
            return (Listen(backendPort, new Backend().Handle), Listen(databasePort, new Database().Handle));
        }

        public static void Stop()
        {
            foreach (HttpListener listener in m_listeners)
            {
                listener.Close();
            }
            m_listeners.Clear();
        }

        private static void Main()
        {
            var (backend, database) = Start(Port("GAME_BACKEND_PORT", 8701), Port("GAME_DATABASE_PORT", 8702));
            Console.WriteLine("GAME_BACKEND_URL=" + backend);
            Console.WriteLine("GAME_DATABASE_URL=" + database);
            Console.In.ReadToEnd();
            Stop();
        }

        private static int Port(string variable, int fallback)
        {
            return int.TryParse(Environment.GetEnvironmentVariable(variable), out int port) ? port : fallback;
        }

        private static string Listen(int port, Action<HttpListenerContext> handle)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://127.0.0.1:" + port + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            m_listeners.Add(listener);
            new Thread(() => Serve(listener, handle)) { IsBackground = true }.Start();
            return url;
        }

        // One request at a time per server, so the handlers need no locks.
        private static void Serve(HttpListener listener, Action<HttpListenerContext> handle)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                    context.Response.Abort();
                }
            }
        }

        internal static string Body(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        internal static void Reply(HttpListenerContext context, int status, string text, string type = "application/json")
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    internal class Backend
    {
        private class Account
        {
            public int UserId;
            public DateTime Expires;
            public string Data = "";
            public string FacebookId;
        }

        private readonly Dictionary<string, string> m_tokens = new Dictionary<string, string>();
        private readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        private int m_purchases;

        public void Handle(HttpListenerContext context)
        {
            string route = context.Request.Url.AbsolutePath.Trim('/');
            if (context.Request.HttpMethod != "POST")
            {
                Servers.Reply(context, 405, "{\"error\":\"POST only\"}");
                return;
            }
            var form = HttpUtility.ParseQueryString(Servers.Body(context));
            string token = context.Request.Headers["AUTHORIZATION"] ?? "";
            m_accounts.TryGetValue(token, out Account account);
            if (route.StartsWith("auth/") && route != "auth/token" && (account == null || account.Expires < DateTime.UtcNow))
            {
                Servers.Reply(context, 401, "{\"error\":\"unknown or expired token\"}");
                return;
            }
            switch (route)
            {
                case "ping":
                    Servers.Reply(context, 200, "{\"status\":\"ok\"}");
                    break;
                case "auth/token":
                    string device = form["device_id"];
                    if (string.IsNullOrEmpty(device))
                    {
                        Servers.Reply(context, 400, "{\"error\":\"device_id missing\"}");
                        return;
                    }
                    if (!m_tokens.TryGetValue(device, out token))
                    {
                        token = Guid.NewGuid().ToString("N");
                        m_tokens[device] = token;
                        m_accounts[token] = new Account { UserId = m_accounts.Count + 1 };
                    }
                    account = m_accounts[token];
                    account.Expires = DateTime.UtcNow.AddDays(30);
                    Servers.Reply(context, 200, JsonConvert.SerializeObject(new { token, expires = account.Expires.ToString("o"), user_id = account.UserId }));
                    break;
                case "auth/save":
                    account.Data = form["data"] ?? "";
                    Servers.Reply(context, 200, "{\"status\":\"saved\"}");
                    break;
                case "auth/load":
                    Servers.Reply(context, 200, account.Data, "text/plain");
                    break;
                case "auth/connect":
                    account.FacebookId = form["user_id"];
                    account.Data = form["data"] ?? account.Data;
                    Servers.Reply(context, 200, JsonConvert.SerializeObject(new { user_id = account.UserId, facebook_id = account.FacebookId }));
                    break;
                case "subscription":
                case "transaction":
                    Servers.Reply(context, 200, JsonConvert.SerializeObject(new { recorded = ++m_purchases }));
                    break;
                default:
                    Servers.Reply(context, 404, "{\"error\":\"not found\"}");
                    break;
            }
        }
    }
}
