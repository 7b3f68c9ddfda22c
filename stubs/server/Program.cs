// Stand-in for the BriteLin service's two servers: the "q" HTTP API (q.sms-gateway.example) and the stream server
// (stream.sms-gateway.example), both on one port of 127.0.0.1. It works on its own state, kept in XML files in its
// data folder (users with their address book, services and JMS queue; providers; sent SMS; open captchas).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BriteLinServer
{
    public static class Program
    {
        private const string CsvError = "error\tDati di accesso BriteLin non validi\n";
        private const string XmlError = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<BriteLin>\n\t<error>Dati di accesso BriteLin non validi</error>\n</BriteLin>\n";
        private static readonly Random _random = new Random();
        private static string _data;
        private static XDocument _users, _providers, _sent, _captchas;

        public static void Main(string[] args)
        {
            int port = 80;
            _data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") _data = args[i + 1];
            }
            Directory.CreateDirectory(_data);
            foreach (string seed in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed")))
                if (!File.Exists(Path.Combine(_data, Path.GetFileName(seed))))
                    File.Copy(seed, Path.Combine(_data, Path.GetFileName(seed)));
            _users = Load("users.xml", "users");
            _providers = Load("providers.xml", "providers");
            _sent = Load("sent.xml", "sent");
            _captchas = Load("captchas.xml", "captchas");
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("BriteLin server on 127.0.0.1:" + port + ", data in " + _data);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try { Serve(client.GetStream()); }
                    catch (Exception e) { Console.WriteLine(e); }
                }
            }
        }

        private static XDocument Load(string file, string root)
        {
            string path = Path.Combine(_data, file);
            return File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement(root));
        }

        private static void Save()
        {
            _users.Save(Path.Combine(_data, "users.xml"));
            _sent.Save(Path.Combine(_data, "sent.xml"));
            _captchas.Save(Path.Combine(_data, "captchas.xml"));
        }

        private static void Serve(NetworkStream stream)
        {
            List<byte> head = new List<byte>();
            while (head.Count < 4 || Encoding.ASCII.GetString(head.Skip(head.Count - 4).ToArray()) != "\r\n\r\n")
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                head.Add((byte)b);
            }
            string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines.Skip(1))
                if (line.Contains(":"))
                    headers[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).TrimStart();
            string body = "";
            string length;
            if (headers.TryGetValue("Content-Length", out length) && int.Parse(length) > 0)
            {
                byte[] buffer = new byte[int.Parse(length)];
                for (int read = 0; read < buffer.Length;)
                    read += stream.Read(buffer, read, buffer.Length - read);
                body = Encoding.UTF8.GetString(buffer);
            }
            string target = lines[0].Split(' ')[1];
            string path = target.Split('?')[0];
            string query = target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : "";
            string[] segments = path.Trim('/').Split('/');
            string host;
            headers.TryGetValue("Host", out host);
            byte[] reply;
            if ((host ?? "").StartsWith("stream."))
            {
                string payload;
                headers.TryGetValue("J-X", out payload);
                reply = Encoding.UTF8.GetBytes(Stream(segments[0], segments.Length > 1 ? segments[1] : "", payload));
            }
            else
            {
                string text = segments.Length == 3 ? Q(Decode(segments[0]), Decode(segments[1]), segments[2], query.Split(',')[0], Form(body)) : "";
                byte[] content = Encoding.UTF8.GetBytes(text);
                reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n").Concat(content).ToArray();
            }
            Save();
            stream.Write(reply, 0, reply.Length);
            stream.Flush();
        }

        /// <summary>Base64 as the client writes it: URL-safe or standard alphabet, padded or not.</summary>
        private static string Decode(string text)
        {
            try
            {
                string b64 = Uri.UnescapeDataString(text ?? "").Replace('-', '+').Replace('_', '/');
                return Encoding.UTF8.GetString(Convert.FromBase64String(b64.PadRight(b64.Length + (4 - b64.Length % 4) % 4, '=')));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        private static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        private static Dictionary<string, string> Form(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
                if (pair.Contains("="))
                    form[pair.Substring(0, pair.IndexOf('='))] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1).Replace('+', ' '));
            return form;
        }

        private static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : "";
        }

        private static string Digits(string number)
        {
            string digits = Regex.Replace(number ?? "", "[^0-9]", "");
            if (digits.StartsWith("0039")) return digits.Substring(4);
            if ((number ?? "").Trim().StartsWith("+39")) return digits.Substring(2);
            return digits;
        }

        private static XElement User(string name, string password)
        {
            return _users.Root.Elements("user").FirstOrDefault(u => (string)u.Attribute("name") == name && (string)u.Attribute("password") == password);
        }

        private static XElement UserByNumber(string number)
        {
            return _users.Root.Elements("user").FirstOrDefault(u => Digits((string)u.Attribute("number")) == Digits(number) && Digits(number) != "");
        }

        private static string LoginString(XElement user)
        {
            if ((string)user.Attribute("loginString") == "")
            {
                const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
                user.SetAttributeValue("loginString", new string(Enumerable.Range(0, 24).Select(i => chars[_random.Next(chars.Length)]).ToArray()));
            }
            return (string)user.Attribute("loginString");
        }

        private static int NextId(XElement user, string element, string attribute)
        {
            return Math.Max(200, _users.Root.Elements("user").SelectMany(u => u.Elements(element)).Select(e => (int)e.Attribute(attribute)).DefaultIfEmpty(200).Max()) + 1;
        }

        private static string Xml(IEnumerable<XElement> items)
        {
            StringBuilder xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<BriteLin>\n");
            foreach (XElement item in items)
                xml.Append("\t<" + item.Name + string.Concat(item.Attributes().Where(a => a.Name != "captcha").Select(a => " " + a.Name + "=\"" + System.Security.SecurityElement.Escape(a.Value) + "\"")) + "/>\n");
            return xml.Append("</BriteLin>\n").ToString();
        }

        /// <summary>A "q" command: GET or POST /user/password/command?csv|xml,winmob=v</summary>
        private static string Q(string name, string password, string command, string type, Dictionary<string, string> form)
        {
            XElement user = User(name, password);
            if (user == null)
                return command == "fullLogin" ? CsvError.TrimEnd('\n') : type == "xml" ? XmlError : CsvError;
            XElement item;
            switch (command)
            {
                case "getLoginString":
                    return "login\t" + LoginString(user) + "\n";
                case "fullLogin":
                    return "session_id\t" + LoginString(user) + _random.Next(1000, 9999) + "\n";
                case "getAbookFull":
                    return Xml(user.Elements("abook"));
                case "getServicesFull":
                    return Xml(user.Elements("service"));
                case "getProviders":
                    return Xml(_providers.Root.Elements("provider"));
                case "addAbook":
                    item = new XElement("abook", new XAttribute("id", NextId(user, "abook", "id")), new XAttribute("name", Field(form, "contact_name")),
                        new XAttribute("number", Field(form, "contact_number")), new XAttribute("service", "0"),
                        new XAttribute("jms", UserByNumber(Field(form, "contact_number")) != null ? "1" : "0"));
                    user.Add(item);
                    return "id\t" + item.Attribute("id").Value + "\njms\t" + item.Attribute("jms").Value + "\n";
                case "editAbook":
                    item = user.Elements("abook").FirstOrDefault(a => (string)a.Attribute("id") == Field(form, "id"));
                    if (item == null) return "error\tContatto non trovato\n";
                    item.SetAttributeValue("name", Field(form, "contact_name"));
                    item.SetAttributeValue("number", Field(form, "contact_number"));
                    return "id\t" + Field(form, "id") + "\n";
                case "delAbook":
                    user.Elements("abook").Where(a => Field(form, "ids").Split(',').Contains((string)a.Attribute("id"))).Remove();
                    return "id\t" + Field(form, "ids") + "\n";
                case "addService":
                case "editService":
                    if (command == "addService")
                        user.Add(item = new XElement("service", new XAttribute("account_id", NextId(user, "service", "account_id"))));
                    else if ((item = user.Elements("service").FirstOrDefault(s => (string)s.Attribute("account_id") == Field(form, "id"))) == null)
                        return "error\tServizio non trovato\n";
                    item.SetAttributeValue("service_id", Field(form, "service_id"));
                    item.SetAttributeValue("account_name", Field(form, "account_name"));
                    for (int i = 1; i <= 4; i++)
                        item.SetAttributeValue("data" + i, Encode(Field(form, "data_" + i)));
                    if (item.Attribute("disabled") == null)
                        item.SetAttributeValue("disabled", "0");
                    return "id\t" + item.Attribute("account_id").Value + "\n";
                case "delService":
                    user.Elements("service").Where(s => Field(form, "ids").Split(',').Contains((string)s.Attribute("account_id"))).Remove();
                    return "id\t" + Field(form, "ids") + "\n";
                case "countQueued":
                    return "countQueued\t" + user.Elements("queued").Count() + "\n";
                case "getDeleteQueue":
                    user.Elements("queued").Remove();
                    return "countQueued\t0\n";
            }
            return "error\tComando sconosciuto\n";
        }

        /// <summary>A stream command: GET /loginString/command with the J-X payload; the reply is the bare body.</summary>
        private static string Stream(string loginString, string command, string payload)
        {
            XElement user = _users.Root.Elements("user").FirstOrDefault(u => (string)u.Attribute("loginString") == loginString && loginString != "");
            if (user == null)
                return "0\tLoginString non valida\t0\n";
            string[] f = (payload ?? "").Split('\t');
            switch (command)
            {
                case "getQueue":
                    List<XElement> queue = user.Elements("queued").ToList();
                    queue.ForEach(q => q.Remove());
                    return "queue\t" + queue.Count + "\n" + string.Concat(queue.Select(q =>
                        "Q\t" + q.Attribute("time").Value + "\t" + q.Attribute("sender").Value + "\t" + q.Attribute("number").Value + "\t" + q.Attribute("text").Value + "\n"));
                case "send":
                    if (f.Length < 7)
                        return "0\tRichiesta non valida\t" + Queued(user) + "\n";
                    return f[0] == "40" ? SendJms(user, f) : SendSms(user, f);
                case "continue":
                    XElement captcha = _captchas.Root.Elements("captcha").FirstOrDefault(c => (string)c.Attribute("id") == f[0] && (string)c.Attribute("user") == (string)user.Attribute("name"));
                    if (captcha == null)
                        return "0\tSessione scaduta\t" + Queued(user) + "\n";
                    captcha.Remove();
                    if (f.Length < 2 || f[1].Trim() != (string)captcha.Attribute("digits"))
                        return "0\tCaptcha errato\t" + Queued(user) + "\n";
                    return Deliver(user, (string)captcha.Attribute("provider"), (string)captcha.Attribute("number"), (string)captcha.Attribute("text"));
            }
            return "0\tComando sconosciuto\t" + Queued(user) + "\n";
        }

        private static int Queued(XElement user)
        {
            return user.Elements("queued").Count();
        }

        private static string Ok(XElement user, string text)
        {
            int today = _sent.Root.Elements("sms").Count(s => (string)s.Attribute("user") == (string)user.Attribute("name") && ((string)s.Attribute("time")).StartsWith(DateTime.Now.ToString("yyyy-MM-dd")));
            return "1\t" + text + "\t" + Queued(user) + "\t" + today + "\t0\t0\t" + (string)_users.Root.Attribute("latestClientVersion") + "\n";
        }

        /// <summary>A JMS to another BriteLin user: into the recipient's queue, named as the recipient's address book has the sender.</summary>
        private static string SendJms(XElement user, string[] f)
        {
            if (User(f[2], f[3]) != user)
                return "0\tCredenziali BriteLin errate\t" + Queued(user) + "\n";
            XElement to = UserByNumber(f[1]);
            if (to == null)
                return "0\tIl numero " + f[1] + " non e' un utente BriteLin\t" + Queued(user) + "\n";
            string number = (string)user.Attribute("number");
            XElement known = to.Elements("abook").FirstOrDefault(a => Digits((string)a.Attribute("number")) == Digits(number));
            DateTime time = DateTime.Now;
            XElement last = to.Elements("queued").LastOrDefault();
            if (last != null && DateTime.Parse((string)last.Attribute("time")) >= time.AddTicks(-time.Ticks % TimeSpan.TicksPerSecond))
                time = DateTime.Parse((string)last.Attribute("time")).AddSeconds(1);
            to.Add(new XElement("queued", new XAttribute("time", time.ToString("yyyy-MM-dd HH:mm:ss")),
                new XAttribute("sender", known != null ? (string)known.Attribute("name") : number), new XAttribute("number", number),
                new XAttribute("text", string.Join(" ", f.Skip(6)).Replace("\n", " "))));
            return Ok(user, "JMS inviato");
        }

        /// <summary>An SMS through a web provider: the fields it labels must be filled and the text fit; some ask a captcha first.</summary>
        private static string SendSms(XElement user, string[] f)
        {
            XElement provider = _providers.Root.Elements("provider").FirstOrDefault(p => (string)p.Attribute("id") == f[0]);
            if (provider == null)
                return "0\tServizio non disponibile\t" + Queued(user) + "\n";
            for (int i = 1; i <= 4; i++)
                if ((string)provider.Attribute("p" + i) != "" && f[1 + i].Trim() == "")
                    return "0\tCompilare il campo " + (string)provider.Attribute("p" + i) + " del servizio\t" + Queued(user) + "\n";
            string text = string.Join(" ", f.Skip(6));
            if (text.Length > (int)provider.Attribute("maxlen"))
                return "0\tMessaggio troppo lungo per " + (string)provider.Attribute("name") + "\t" + Queued(user) + "\n";
            if (Digits(f[1]).Length < 6)
                return "0\tNumero destinatario non valido\t" + Queued(user) + "\n";
            if ((string)provider.Attribute("captcha") != "1")
                return Deliver(user, f[0], f[1], text);
            string digits = _random.Next(10000, 100000).ToString();
            int id = _random.Next(1000, int.MaxValue);
            _captchas.Root.Add(new XElement("captcha", new XAttribute("id", id), new XAttribute("user", (string)user.Attribute("name")), new XAttribute("digits", digits),
                new XAttribute("provider", f[0]), new XAttribute("number", f[1]), new XAttribute("text", text)));
            return id + "\t" + Captcha(digits) + "\n";
        }

        private static string Deliver(XElement user, string provider, string number, string text)
        {
            _sent.Root.Add(new XElement("sms", new XAttribute("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")), new XAttribute("user", (string)user.Attribute("name")),
                new XAttribute("provider", provider), new XAttribute("number", number), new XAttribute("text", text)));
            return Ok(user, "Messaggio inviato");
        }

        private static string Captcha(string digits)
        {
            using (Bitmap image = new Bitmap(180, 60))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericMonospace, 26, FontStyle.Bold))
            using (MemoryStream png = new MemoryStream())
            {
                g.Clear(Color.White);
                for (int i = 0; i < 12; i++)
                    g.DrawLine(Pens.LightGray, _random.Next(180), _random.Next(60), _random.Next(180), _random.Next(60));
                g.DrawString(digits, font, Brushes.DarkBlue, 8, 10);
                image.Save(png, ImageFormat.Png);
                return Convert.ToBase64String(png.ToArray());
            }
        }
    }
}
