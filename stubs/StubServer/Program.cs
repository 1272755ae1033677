// Stand-in for the center: its SOAP 1.1 web services and its update server, on an HttpListener at the
// address of DrateVel's App.config (127.0.0.1). A service call is answered from a data file of client
// records, tab-separated lines "service path, argument 1, argument 2, answer" read at each call;
// unknown input gets "". Files under AutoClient/ are served from a folder given at the start.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace StubServer
{
    public static class Program
    {
        private const string Envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><{0}Response xmlns=\"http://tempuri.org/\"><{0}Result>{1}</{0}Result></{0}Response></soap:Body></soap:Envelope>";

        /// <summary>StubServer.exe records-file AutoClient-folder</summary>
        static void Main(string[] args)
        {
            Start(args[0], args[1]);
            Console.WriteLine("Stub center listening; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string recordsFile, string autoClientFolder)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(new Uri(ConfigurationSettings.AppSettings["WebStarToken"]).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    try
                    {
                        Answer(context, recordsFile, autoClientFolder);
                    }
                    catch (Exception)
                    {
                        context.Response.StatusCode = 500;
                    }
                    context.Response.Close();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string recordsFile, string autoClientFolder)
        {
            string path = context.Request.Url.AbsolutePath;
            byte[] body;
            if (path.StartsWith("/AutoClient/"))
            {
                string file = Path.Combine(autoClientFolder, path.Substring("/AutoClient/".Length).Trim('/'));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                body = File.ReadAllBytes(file);
            }
            else
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlNode call = request.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")[0].FirstChild;
                string key = path;
                foreach (XmlNode argument in call.ChildNodes)
                {
                    key += "\t" + argument.InnerText;
                }
                string answer = "";
                foreach (string line in File.ReadAllLines(recordsFile))
                {
                    if (line.StartsWith(key + "\t"))
                        answer = line.Substring(key.Length + 1);
                }
                body = Encoding.UTF8.GetBytes(string.Format(Envelope, call.LocalName, SecurityElement.Escape(answer)));
                context.Response.ContentType = "text/xml; charset=utf-8";
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
