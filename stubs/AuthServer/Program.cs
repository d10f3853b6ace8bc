// Stand-in for the sign-up server that VerifyCode talks to: hands out verify codes and registers phones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace AuthServer
{
    /// <summary>
    /// Listens on http://127.0.0.1:port/. POST /pub/getCode {userPhone, timeStamp, signature}
    /// answers {"code":"200","verifyCode":"&lt;6 digits&gt;"} and remembers the code for that phone (a
    /// request without phone, time stamp or a signature ending in "|timeStamp" gets code 400).
    /// POST /pub/reg {userPhone, passwd, verifyCode} answers code 200 when phone and code match,
    /// else 400. Anything else is 404.
    /// </summary>
    public sealed class SignUpServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        readonly Random _random = new Random();

        public SignUpServer(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Request failed: " + e.Message);
                    context.Response.Abort();
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body;
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string path = context.Request.Url.AbsolutePath;
            Dictionary<string, string> answer = new Dictionary<string, string> { ["code"] = "400" };
            if (context.Request.HttpMethod != "POST" || (path != "/pub/getCode" && path != "/pub/reg"))
            {
                answer["code"] = "404";
                context.Response.StatusCode = 404;
            }
            else
            {
                JsonElement data = Parse(body);
                string phone = Field(data, "userPhone");
                lock (_codes)
                {
                    if (path == "/pub/getCode")
                    {
                        string stamp = Field(data, "timeStamp");
                        if (phone != "" && stamp != "" && Field(data, "signature").EndsWith("|" + stamp))
                        {
                            string code = _random.Next(0, 1000000).ToString("D6");
                            _codes[phone] = code;
                            answer["code"] = "200";
                            answer["verifyCode"] = code;
                        }
                    }
                    else if (phone != "" && _codes.TryGetValue(phone, out string code) && code == Field(data, "verifyCode"))
                    {
                        answer["code"] = "200";
                    }
                }
            }
            Console.WriteLine(context.Request.HttpMethod + " " + path + " -> " + answer["code"]);
            byte[] bytes = JsonSerializer.SerializeToUtf8Bytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static JsonElement Parse(string body)
        {
            try
            {
                return JsonDocument.Parse(body).RootElement;
            }
            catch (JsonException)
            {
                return default(JsonElement);
            }
        }

        static string Field(JsonElement data, string name)
        {
            JsonElement value;
            if (data.ValueKind == JsonValueKind.Object && data.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }
            return "";
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: AuthServer PORT");
                return 2;
            }
            using (ManualResetEvent stop = new ManualResetEvent(false))
            using (new SignUpServer(port))
            {
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                Console.WriteLine("Sign-up server on http://127.0.0.1:" + port + "/ (Ctrl+C stops it)");
                stop.WaitOne();
            }
            return 0;
        }
    }
}
