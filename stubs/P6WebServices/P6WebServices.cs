// Stands in for the Primavera P6 EPPM web services (SOAP 1.1, document/literal): POST {base}/{Entity}Service answers
// Read/Create/Update/Delete{Entities} for any entity (Project, Activity, ActivityNote, UDFValue, ...) from records kept
// in memory, with P6's filter syntax (Field=value, Field like '%x%', Field IN (a,b), joined by AND) and OrderBy "Field [desc]".
// An updated activity's actual start and finish dates follow its status as in P6.
// Calls need the configured user in the WS-Security UsernameToken header; errors come back as SOAP faults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace P6WebServices
{
    public class P6WebServices : IDisposable
    {
        private static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>Records per entity name; a record is its field values by element name, in element order.</summary>
        private readonly Dictionary<string, List<Dictionary<string, string>>> entities = new Dictionary<string, List<Dictionary<string, string>>>();
        private readonly HttpListener listener = new HttpListener();
        private readonly string user, password;
        private int nextObjectId = 5000;

        private P6WebServices(string baseAddress, string user, string password)
        {
            this.user = user;
            this.password = password;
            Add("Project", "ObjectId=4711", "Id=EX-1", "Name=Example plant", "CreateUser=admin", "Status=Active", "ActivityPercentCompleteBasedOnActivitySteps=false");
            Add("Project", "ObjectId=4712", "Id=EX-2", "Name=Example office", "CreateUser=planner", "Status=Planned", "ActivityPercentCompleteBasedOnActivitySteps=false");
            Add("Activity", "Id=A1000", "Name=Foundations", "ObjectId=101", "ProjectId=EX-1", "ProjectName=Example plant", "ProjectObjectId=4711", "Status=Completed", "StartDate=2026-01-05T08:00:00", "FinishDate=2026-01-30T17:00:00", "ActualStartDate=2026-01-05T08:00:00", "ActualFinishDate=2026-01-30T17:00:00", "PercentComplete=1", "RemainingDuration=0");
            Add("Activity", "Id=A1010", "Name=Steel structure", "ObjectId=102", "ProjectId=EX-1", "ProjectName=Example plant", "ProjectObjectId=4711", "Status=Not Started", "StartDate=2026-02-02T08:00:00", "FinishDate=2026-03-13T17:00:00", "EarlyStartDate=2026-02-02T08:00:00", "PercentComplete=0", "RemainingDuration=240");
            Add("Activity", "Id=B1000", "Name=Fit-out", "ObjectId=201", "ProjectId=EX-2", "ProjectName=Example office", "ProjectObjectId=4712", "Status=Not Started", "StartDate=2026-04-01T08:00:00", "FinishDate=2026-05-29T17:00:00", "EarlyStartDate=2026-04-01T08:00:00", "PercentComplete=0", "RemainingDuration=344");
            Add("NotebookTopic", "Name=Progress", "ObjectId=31");
            listener.Prefixes.Add(baseAddress.TrimEnd('/') + "/");
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Starts listening on the base address (e.g. http://127.0.0.1:8206/p6ws/services/) with the example data.</summary>
        public static P6WebServices Start(string baseAddress, string user, string password) => new P6WebServices(baseAddress, user, password);

        public static void Main(string[] args)
        {
            using (Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8206/p6ws/services/", args.Length > 1 ? args[1] : "admin", args.Length > 2 ? args[2] : "admin"))
            {
                Console.WriteLine("P6 web services stand-in listening; press Enter to stop");
                Console.ReadLine();
            }
        }

        public void Dispose() => listener.Close();

        /// <summary>The records of an entity as they are now (for checks from outside).</summary>
        public IReadOnlyList<IReadOnlyDictionary<string, string>> Records(string entity) =>
            entities.TryGetValue(entity, out var list) ? list.ToList() : new List<Dictionary<string, string>>();

        private void Add(string entity, params string[] fields) =>
            Table(entity).Add(fields.Select(f => f.Split(new[] { '=' }, 2)).ToDictionary(f => f[0], f => f[1]));

        private List<Dictionary<string, string>> Table(string entity)
        {
            if (!entities.TryGetValue(entity, out var list))
            {
                entities[entity] = list = new List<Dictionary<string, string>>();
            }
            return list;
        }

        private async Task Serve()
        {
            // Requests are served one after another: each is answered in full before the next is
            // accepted, unlike P6, which serves callers at the same time.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                XElement answer;
                var status = 200;
                try
                {
                    XDocument request;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        request = XDocument.Parse(reader.ReadToEnd());
                    }
                    lock (entities)
                    {
                        answer = Answer(context.Request.Url.AbsolutePath, request);
                    }
                }
                catch (Exception ex)
                {
                    status = 500;
                    answer = new XElement(Env + "Fault", new XElement("faultcode", "soap:" + (ex is InvalidOperationException ? "Client" : "Server")),
                        new XElement("faultstring", ex.Message));
                }
                var bytes = Encoding.UTF8.GetBytes(new XDocument(new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Env),
                    new XElement(Env + "Body", answer))).ToString(SaveOptions.DisableFormatting));
                context.Response.StatusCode = status;
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>Checks the UsernameToken, then runs the body's operation against the entity the path names.</summary>
        private XElement Answer(string path, XDocument request)
        {
            var token = request.Root.Element(Env + "Header")?.Element(Wsse + "Security")?.Element(Wsse + "UsernameToken");
            // Only the one user and password given to Start are accepted, compared as plain text,
            // whereas P6 checks the token against its own users.
            if (token?.Element(Wsse + "Username")?.Value != user || token.Element(Wsse + "Password")?.Value != password)
            {
                throw new InvalidOperationException("Authentication failed: invalid user name or password");
            }
            var operation = request.Root.Element(Env + "Body")?.Elements().FirstOrDefault()
                ?? throw new InvalidOperationException("The SOAP body holds no operation");
            var service = path.TrimEnd('/').Split('/').Last();
            var match = Regex.Match(operation.Name.LocalName, "^(Read|Create|Update|Delete)(\\w+)$");
            if (!service.EndsWith("Service") || !match.Success)
            {
                throw new InvalidOperationException("Unknown operation " + operation.Name.LocalName + " on " + service);
            }
            var entity = service.Substring(0, service.Length - "Service".Length);
            if (match.Groups[2].Value != (entity.EndsWith("y") ? entity.Substring(0, entity.Length - 1) + "ies" : entity + "s"))
            {
                throw new InvalidOperationException("The " + service + " has no operation " + operation.Name.LocalName);
            }
            var ns = operation.Name.Namespace;
            var response = new XElement(ns + (operation.Name.LocalName + "Response"));
            var table = Table(entity);
            switch (match.Groups[1].Value)
            {
                case "Read":
                    // Every stored field of each match is returned, whereas P6 returns only the
                    // fields that the request names in its Field elements.
                    var found = table.Where(Filter((string)operation.Element(ns + "Filter"))).ToList();
                    var order = ((string)operation.Element(ns + "OrderBy") ?? "").Trim().Split(' ');
                    if (order[0] != "")
                    {
                        // Values sort as text, ignoring case, so an ObjectId of 999 comes after
                        // 5000, whereas P6 orders each field by its type.
                        found = found.OrderBy(r => r.TryGetValue(order[0], out var v) ? v : "", StringComparer.OrdinalIgnoreCase).ToList();
                        if (order.Length > 1 && order[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                        {
                            found.Reverse();
                        }
                    }
                    response.Add(found.Select(r => new XElement(ns + entity, r.Select(f => new XElement(ns + f.Key, f.Value)))));
                    break;
                case "Create":
                    foreach (var item in operation.Elements())
                    {
                        var record = Fields(item);
                        // The next counter value, from 5001 on, always replaces any ObjectId sent,
                        // and no field is required or defaulted, whereas P6 rejects, for example,
                        // an activity without a ProjectObjectId.
                        record["ObjectId"] = (++nextObjectId).ToString();
                        table.Add(record);
                        response.Add(new XElement(ns + "ObjectId", record["ObjectId"]));
                    }
                    break;
                case "Update":
                    foreach (var item in operation.Elements())
                    {
                        var record = table.FirstOrDefault(Matches(item))
                            ?? throw new InvalidOperationException(entity + " " + Key(item) + " does not exist");
                        foreach (var field in item.Elements())
                        {
                            if ((bool?)field.Attribute(Xsi + "nil") == true)
                            {
                                record.Remove(field.Name.LocalName);
                            }
                            else
                            {
                                record[field.Name.LocalName] = field.Value;
                            }
                        }
                        if (entity == "Activity")
                        {
                            Progress(record);
                        }
                    }
                    response.Add(new XElement(ns + "Return", "true"));
                    break;
                default:
                    foreach (var item in operation.Elements())
                    {
                        if (table.RemoveAll(r => Matches(item)(r)) == 0)
                        {
                            throw new InvalidOperationException(entity + " " + Key(item) + " does not exist");
                        }
                    }
                    response.Add(new XElement(ns + "Return", "true"));
                    break;
            }
            return response;
        }

        /// <summary>
        /// As P6 does when an activity's status changes: a started (In Progress or Completed) activity has an actual start, at
        /// its start date unless it has one; only a completed one has an actual finish, at its finish date unless it has one.
        /// </summary>
        private static void Progress(Dictionary<string, string> activity)
        {
            activity.TryGetValue("Status", out var status);
            if (status == "Not Started" || status == "In Progress")
            {
                activity.Remove("ActualFinishDate");
            }
            if (status == "Not Started")
            {
                activity.Remove("ActualStartDate");
            }
            else if (status != null && !activity.ContainsKey("ActualStartDate") && activity.TryGetValue("StartDate", out var start))
            {
                activity["ActualStartDate"] = start;
            }
            if (status == "Completed" && !activity.ContainsKey("ActualFinishDate") && activity.TryGetValue("FinishDate", out var finish))
            {
                activity["ActualFinishDate"] = finish;
            }
        }

        private static Dictionary<string, string> Fields(XElement item) =>
            item.Elements().Where(f => (bool?)f.Attribute(Xsi + "nil") != true).ToDictionary(f => f.Name.LocalName, f => f.Value);

        /// <summary>An item names its record by ObjectId, by its text (a bare ObjectId element) or, without ObjectId, by its *ObjectId fields.</summary>
        private static Func<Dictionary<string, string>, bool> Matches(XElement item)
        {
            var key = KeyFields(item);
            return r => key.All(k => r.TryGetValue(k.Key, out var v) && v == k.Value);
        }

        private static Dictionary<string, string> KeyFields(XElement item)
        {
            if (!item.HasElements)
            {
                return new Dictionary<string, string> { ["ObjectId"] = item.Value };
            }
            var fields = Fields(item);
            return fields.ContainsKey("ObjectId")
                ? new Dictionary<string, string> { ["ObjectId"] = fields["ObjectId"] }
                : fields.Where(f => f.Key.EndsWith("ObjectId")).ToDictionary(f => f.Key, f => f.Value);
        }

        private static string Key(XElement item) => string.Join(", ", KeyFields(item).Select(k => k.Key + "=" + k.Value));

        /// <summary>P6 filter clauses joined by AND: Field=value, Field&lt;&gt;value, Field like '%x%', Field IN (a,b); values quoted or not.</summary>
        private static Func<Dictionary<string, string>, bool> Filter(string filter)
        {
            var tests = new List<Func<Dictionary<string, string>, bool>>();
            // Clauses are split only on AND, so OR is not understood: in "Status='X' or Id='Y'" it
            // becomes part of the value, and that value is X' or Id='Y.
            foreach (var clause in Regex.Split(filter ?? "", @"\s+and\s+", RegexOptions.IgnoreCase).Where(c => c.Trim() != ""))
            {
                var m = Regex.Match(clause.Trim(), @"^(\w+)\s*(=|<>|!=|\s+like\s+|\s+in\s*)\s*(.+)$", RegexOptions.IgnoreCase);
                if (!m.Success)
                {
                    throw new InvalidOperationException("Invalid filter clause: " + clause.Trim());
                }
                var field = m.Groups[1].Value;
                var op = m.Groups[2].Value.Trim().ToLowerInvariant();
                var value = m.Groups[3].Value.Trim();
                Func<string, string> unquote = v => v.Trim().Trim('\'');
                Func<string, bool> test;
                if (op == "like")
                {
                    var pattern = new Regex("^" + Regex.Escape(unquote(value)).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase);
                    test = pattern.IsMatch;
                }
                else if (op == "in")
                {
                    var values = value.Trim('(', ')').Split(',').Select(unquote).ToList();
                    test = values.Contains;
                }
                else
                {
                    var expected = unquote(value);
                    test = op == "=" ? (v => string.Equals(v, expected, StringComparison.OrdinalIgnoreCase)) : v => !string.Equals(v, expected, StringComparison.OrdinalIgnoreCase);
                }
                var negated = op == "<>" || op == "!=";
                tests.Add(r => r.TryGetValue(field, out var v) ? test(v) : negated);
            }
            return r => tests.All(t => t(r));
        }
    }
}
