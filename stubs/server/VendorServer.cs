// Stand-in for the vendor's web servers (news, about page, effects, payment, licence server and help),
// which can't be had here. The program reaches it through the http_proxy setting, so its addresses
// stay as they are; every answer is computed from the request and the data folder:
//   ShowNews.txt           the ShowNews value of the news page
//   effects/<ID>/...       one folder an effect, with the files that make it up
// It answers clients on this machine only. Usage: mono VendorServer.exe PORT DATAFOLDER
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;

namespace VendorServer
{
    static class Server
    {
        static string dataDir;

        static void Main(string[] args)
        {
            dataDir = Path.GetFullPath(args[1]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("VendorServer listening on port " + args[0] + ", data in " + dataDir);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
            {
                context.Response.StatusCode = 403;
                return;
            }
            string path = request.Url.AbsolutePath;
            string host = request.Url.Host;
            Console.WriteLine(request.HttpMethod + " " + request.Url);
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            if (path == "/Scroll-TOP-NEWS.aspx")
            {
                string showNews = File.ReadAllText(Path.Combine(dataDir, "ShowNews.txt")).Trim();
                Page(context, "<p>Top news of " + host + "</p><input id=\"ShowNews\" type=\"hidden\" value=\"" + Escape(showNews) + "\">");
            }
            else if (path == "/aboutEvveRix.asp")
            {
                Page(context, "<div id=\"GarsaNoPage\" value=\"1\"><p>About " + host + "</p><a id=\"ExitElement\" href=\"#\">Close</a></div>");
            }
            else if (path == "/DownloadEffects.aspx")
            {
                StringBuilder table = new StringBuilder("<table id=\"EffectTable\"><tr>");
                foreach (string dir in Directory.GetDirectories(Path.Combine(dataDir, "effects")))
                {
                    string id = Escape(Path.GetFileName(dir));
                    table.Append("<td><img name=\"GORFF\" id=\"" + id + "\" alt=\"" + id + "\"></td>");
                }
                Page(context, table.Append("</tr></table>").ToString());
            }
            else if (path == "/DownloadEffectsXml.aspx")
            {
                Send(context, "text/xml", Encoding.UTF8.GetBytes(EffectFiles(host, body)));
            }
            else if (path.StartsWith("/effects/"))
            {
                string file = Path.Combine(dataDir, HttpUtility.UrlDecode(path.Substring(1)));
                if (!File.Exists(file))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                Send(context, "application/octet-stream", File.ReadAllBytes(file));
            }
            else if (path == "/UserRegister.aspx")
            {
                // The payment page: the product's core module, not paid.
                string product = Escape(request.QueryString["TXPCODE"]);
                Page(context, "<form name=\"paypal\" id=\"paypal\" method=\"post\" action=\"/RegisterComplete.aspx\">"
                    + "<input type=\"hidden\" name=\"TXMCODE\" value=\"" + Escape(request.QueryString["TXMCODE"]) + "\">"
                    + "<table id=\"ModuleTable\"><tr><th>Product</th><th>Module</th><th>Status</th></tr>"
                    + "<tr><td>" + product + "</td><td>1000</td><td>Unpaid</td></tr></table></form>");
            }
            else if (path == "/RegisterComplete.aspx")
            {
                Page(context, "<p>No payment has been received for product " + Escape(request.QueryString["TXPCODE"]) + ".</p>");
            }
            else if (path == "/Activate.aspx")
            {
                Send(context, "text/xml", Encoding.UTF8.GetBytes(Refusal(body)));
            }
            else if (path == "/help/Webcam-splitter/help.html")
            {
                Page(context, "<h1>Webcam splitter help</h1><p>Right click the tray icon for the settings menu.</p>");
            }
            else
            {
                context.Response.StatusCode = 404;
            }
        }

        /// <summary>The files of the effect asked for, as the Get Update window downloads them.</summary>
        static string EffectFiles(string host, string body)
        {
            XmlDocument request = new XmlDocument();
            request.LoadXml(body);
            string id = request.DocumentElement.GetAttribute("EffID");
            XmlDocument answer = new XmlDocument();
            XmlElement root = answer.CreateElement("GarsaNo");
            answer.AppendChild(root);
            string dir = Path.Combine(Path.Combine(dataDir, "effects"), id);
            if (id != "" && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string relative = file.Substring(dir.Length + 1);
                    XmlElement fileEle = answer.CreateElement("FFFile");
                    fileEle.SetAttribute("SrcFile", "http://" + host + "/effects/" + Uri.EscapeDataString(id) + "/" + relative);
                    fileEle.SetAttribute("DestFile", id + "\\" + relative.Replace('/', '\\'));
                    root.AppendChild(fileEle);
                }
            }
            return answer.OuterXml;
        }

        /// <summary>The licence server's answer: every module asked for, refused.</summary>
        static string Refusal(string body)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            doc.DocumentElement.SetAttribute("OutStatus", "0");
            foreach (XmlElement module in doc.DocumentElement.GetElementsByTagName("Module"))
            {
                module.SetAttribute("OutStatus", "0");
                module.SetAttribute("License", "");
            }
            return doc.OuterXml;
        }

        static string Escape(string text)
        {
            return SecurityElement.Escape(text ?? "");
        }

        static void Page(HttpListenerContext context, string content)
        {
            Send(context, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body>" + content + "</body></html>"));
        }

        static void Send(HttpListenerContext context, string contentType, byte[] bytes)
        {
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            try
            {
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (IOException) // the client went away before the whole answer was sent, e.g. a download cancelled
            {
                context.Response.Abort();
            }
        }
    }
}
