// Stands in for the maker's SOAP web services (logError.asmx, logStartupAppsServices.asmx): answers the SOAP 1.1 calls of the app's WCF clients.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace WebServices
{
    public static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static string dataDir;

        // Usage: WebServices [prefix, default http://127.0.0.1:4580/] [data folder, else env PCSU_WEBSERVICES_DATA, else <machine root>/webservices]
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:4580/";
            dataDir = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("PCSU_WEBSERVICES_DATA");
            if (string.IsNullOrEmpty(dataDir))
            {
                string root = Environment.GetEnvironmentVariable("PCSU_MACHINE_ROOT");
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pcsu-machine");
                dataDir = Path.Combine(root, "webservices");
            }
            Directory.CreateDirectory(dataDir);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            listener.Start();
            Console.WriteLine("Web services on " + prefix + ", data in " + dataDir);
            while (true)
                Handle(listener.GetContext());
        }

        // Document/literal wrapped: <Op xmlns=ns><param/>...</Op> in, <OpResponse xmlns=ns><OpResult/></OpResponse> out.
        private static void Handle(HttpListenerContext context)
        {
            XElement body;
            int status = 200;
            try
            {
                XElement op = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                XNamespace ns = op.Name.Namespace;
                object result;
                switch (op.Name.LocalName)
                {
                    case "logError": result = LogError(op); break;
                    case "logStartupAppsServicesActions": result = LogStartupActions(op); break;
                    case "GetStartupAppsActionInfos": result = GetActionInfos(op); break;
                    case "GetStartupAppsActionDetails": result = GetActionDetails(op); break;
                    default: throw new NotSupportedException("Unknown operation " + op.Name);
                }
                body = new XElement(ns + (op.Name.LocalName + "Response"), new XElement(ns + (op.Name.LocalName + "Result"), result));
                // Result items and their members take the contract's namespace, as XmlSerializer writes them.
                foreach (XElement e in body.Descendants())
                    e.Name = ns + e.Name.LocalName;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                status = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", e.Message));
            }
            byte[] bytes = new UTF8Encoding(false).GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", body)).ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Arg(XElement op, string name)
        {
            return (string)op.Element(op.Name.Namespace + name);
        }

        private static IEnumerable<string> Strings(XElement op, string name)
        {
            return op.Element(op.Name.Namespace + name).Elements().Select(e => e.Value);
        }

        // Keeps each report in its own file errors/<n>.txt and answers n.
        private static int LogError(XElement op)
        {
            string folder = Path.Combine(dataDir, "errors");
            Directory.CreateDirectory(folder);
            int n = Directory.GetFiles(folder, "*.txt").Length + 1;
            string text = "received: " + DateTime.UtcNow.ToString("u") + "\n"
                + string.Concat(op.Elements().Where(e => e.Name.LocalName != "errorMessage").Select(e => e.Name.LocalName + ": " + e.Value + "\n"))
                + "errorMessage:\n" + Arg(op, "errorMessage") + "\n";
            File.WriteAllText(Path.Combine(folder, n + ".txt"), text);
            return n;
        }

        // Appends one line "fileHash<TAB>action" per action sent to startup-actions.tsv.
        private static bool LogStartupActions(XElement op)
        {
            XNamespace ns = op.Name.Namespace;
            File.AppendAllLines(Path.Combine(dataDir, "startup-actions.tsv"),
                op.Element(ns + "apps").Elements().Select(a => (string)a.Element(ns + "fileHash") + "\t" + (int)a.Element(ns + "action")));
            return true;
        }

        // For each hash asked, how many times each action was sent for it.
        private static IEnumerable<XElement> GetActionInfos(XElement op)
        {
            string file = Path.Combine(dataDir, "startup-actions.tsv");
            string[][] kept = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(f => f.Length == 2).ToArray() : new string[0][];
            return Strings(op, "appHashes").Distinct().SelectMany(hash => kept.Where(f => f[0] == hash)
                .GroupBy(f => int.Parse(f[1])).OrderBy(g => g.Key)
                .Select(g => new XElement("StartupAppActionInfo", new XElement("FileHash", hash), new XElement("Action", g.Key), new XElement("Count", g.Count())))).ToList();
        }

        // From StartupAppsDetails.tsv (the data folder's, else the one beside the program): per hash, the row in the language asked, else its first row.
        private static IEnumerable<XElement> GetActionDetails(XElement op)
        {
            string file = Path.Combine(dataDir, "StartupAppsDetails.tsv");
            if (!File.Exists(file))
                file = Path.Combine(AppContext.BaseDirectory, "StartupAppsDetails.tsv");
            string[][] rows = File.ReadAllLines(file).Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split('\t')).ToArray();
            string language = Arg(op, "language");
            List<XElement> details = new List<XElement>();
            foreach (string hash in Strings(op, "appHashes").Distinct())
            {
                string[] row = rows.Where(f => f[0] == hash).OrderBy(f => string.Equals(f[1], language, StringComparison.OrdinalIgnoreCase) ? 0 : 1).FirstOrDefault();
                if (row != null)
                    details.Add(new XElement("StartupAppActionDetail", new XElement("FileHash", hash), new XElement("Description", row[2]),
                        new XElement("Question", row[3]), new XElement("QuestionParams", row[4]), new XElement("Note", row[5])));
            }
            return details;
        }
    }
}
