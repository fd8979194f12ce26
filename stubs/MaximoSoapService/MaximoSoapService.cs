// Stands in for a Maximo server's object-structure SOAP services: GET {base}/meaweb/wsdl/{NAME}.wsdl
// gives the WSDL of an object structure (MXASSET: ASSET records, MXWSREGISTRY: the list of services),
// POST {base}/meaweb/services/{NAME} answers Query/Create/Update/Delete/Sync{NAME} (SOAP 1.1 or 1.2)
// from records kept in memory. Calls need the configured user, by HTTP Basic or a MAXAUTH header;
// errors come back as SOAP faults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace MaximoSoapService
{
    public class MaximoSoapService : IDisposable
    {
        private static readonly XNamespace Max = "http://www.ibm.com/maximo";
        private static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";
        private static readonly XNamespace Wsdl = "http://schemas.xmlsoap.org/wsdl/";
        private static readonly XNamespace Soap11 = "http://schemas.xmlsoap.org/wsdl/soap/";
        private static readonly XNamespace Soap12 = "http://schemas.xmlsoap.org/wsdl/soap12/";
        private static readonly XNamespace Env11 = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Env12 = "http://www.w3.org/2003/05/soap-envelope";

        /// <summary>An object structure: its main object, the fields, the key fields and the records.</summary>
        private class Structure
        {
            public string Name, MainObject;
            public string[] Fields, Keys;
            public readonly List<Dictionary<string, string>> Records = new List<Dictionary<string, string>>();
        }

        private readonly Dictionary<string, Structure> structures = new Dictionary<string, Structure>(StringComparer.OrdinalIgnoreCase);
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseAddress, user, password;

        private MaximoSoapService(string baseAddress, string user, string password)
        {
            this.baseAddress = baseAddress.TrimEnd('/');
            this.user = user;
            this.password = password;
            Add(new Structure { Name = "MXASSET", MainObject = "ASSET", Fields = new[] { "ASSETNUM", "SITEID", "DESCRIPTION", "STATUS", "LOCATION" }, Keys = new[] { "ASSETNUM", "SITEID" } });
            var registry = Add(new Structure { Name = "MXWSREGISTRY", MainObject = "WSREGISTRY", Fields = new[] { "WSNAME", "DESCRIPTION", "SOURCE" }, Keys = new[] { "WSNAME" } });
            registry.Records.AddRange(structures.Keys.Select(n => new Dictionary<string, string> { ["WSNAME"] = n, ["DESCRIPTION"] = n + " object structure service", ["SOURCE"] = "Object Structure Service" }));
            listener.Prefixes.Add(this.baseAddress + "/");
            listener.AuthenticationSchemeSelectorDelegate = r =>
                r.HttpMethod == "GET" || r.Headers["MAXAUTH"] != null ? AuthenticationSchemes.Anonymous : AuthenticationSchemes.Basic;
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Listens on e.g. http://127.0.0.1:9080 (the connector's server name is "127.0.0.1:9080").</summary>
        public static MaximoSoapService Start(string baseAddress, string user, string password) => new MaximoSoapService(baseAddress, user, password);

        public static void Main(string[] args)
        {
            using (Start(args.Length > 0 ? args[0] : "http://127.0.0.1:9080", args.Length > 1 ? args[1] : "maxadmin", args.Length > 2 ? args[2] : "maxadmin"))
            {
                Console.WriteLine("Maximo stand-in listening; press Enter to stop");
                Console.ReadLine();
            }
        }

        public void Dispose() => listener.Close();

        private Structure Add(Structure structure)
        {
            structures.Add(structure.Name, structure);
            return structure;
        }

        private async Task Serve()
        {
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
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Write(context.Response, 500, "text/plain", e.Message);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            var wsdl = Regex.Match(path, @"/meaweb/wsdl/(\w+)\.wsdl$");
            if (context.Request.HttpMethod == "GET" && wsdl.Success && structures.TryGetValue(wsdl.Groups[1].Value, out var described))
            {
                Write(context.Response, 200, "text/xml; charset=utf-8", CreateWsdl(described).ToString());
                return;
            }
            var service = Regex.Match(path, @"/meaweb/services/(\w+)$");
            if (context.Request.HttpMethod != "POST" || !service.Success || !structures.TryGetValue(service.Groups[1].Value, out var structure))
            {
                Write(context.Response, 404, "text/plain", "Not found");
                return;
            }

            XDocument request;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                request = XDocument.Parse(reader.ReadToEnd());
            }
            var env = request.Root.Name.Namespace;
            var contentType = env == Env12 ? "application/soap+xml; charset=utf-8" : "text/xml; charset=utf-8";
            try
            {
                CheckCredentials(context);
                var response = Answer(structure, request.Root.Element(env + "Body").Elements().First());
                Write(context.Response, 200, contentType, new XDocument(new XElement(env + "Envelope", new XElement(env + "Body", response))).ToString());
            }
            catch (InvalidOperationException e)
            {
                var fault = env == Env12
                    ? new XElement(env + "Fault", new XElement(env + "Code", new XElement(env + "Value", "soap:Receiver")),
                        new XElement(env + "Reason", new XElement(env + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), e.Message)))
                    : new XElement(env + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
                Write(context.Response, 500, contentType,
                    new XDocument(new XElement(env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", env), new XElement(env + "Body", fault))).ToString());
            }
        }

        private void CheckCredentials(HttpListenerContext context)
        {
            string name = null, secret = null;
            if (context.User?.Identity is HttpListenerBasicIdentity basic)
            {
                name = basic.Name;
                secret = basic.Password;
            }
            else if (context.Request.Headers["MAXAUTH"] is string token)
            {
                var parts = Encoding.UTF8.GetString(Convert.FromBase64String(token)).Split(new[] { ':' }, 2);
                name = parts[0];
                secret = parts.Length > 1 ? parts[1] : "";
            }
            // Only the one name and password given to Start are accepted, whether they come by
            // Basic or MAXAUTH; a Maximo server checks them against its own list of users.
            if (name != user || secret != password)
            {
                throw new InvalidOperationException("BMXAA7901E - You cannot log in at this time. Contact the system administrator.");
            }
        }

        private XElement Answer(Structure s, XElement call)
        {
            var operation = call.Name.LocalName;
            if (!operation.EndsWith(s.Name))
            {
                throw new InvalidOperationException("Unknown operation " + operation);
            }
            var verb = operation.Substring(0, operation.Length - s.Name.Length);
            // The response carries none of the rsStart, rsCount and rsTotal attributes that a
            // Maximo query response has, so a client that pages by rsTotal finds no total here.
            var result = new XElement(Max + (operation + "Response"));
            if (verb == "Query")
            {
                var found = Query(s, call);
                result.Add(new XElement(Max + (s.Name + "Set"), found.Select(r => new XElement(Max + s.MainObject,
                    s.Fields.Where(r.ContainsKey).Select(f => new XElement(Max + f, r[f]))))));
                return result;
            }
            var set = call.Elements().FirstOrDefault(e => e.Name.LocalName == s.Name + "Set") ?? throw new InvalidOperationException("Missing " + s.Name + "Set");
            foreach (var record in set.Elements().Where(e => e.Name.LocalName == s.MainObject))
            {
                var values = record.Elements().Where(e => s.Fields.Contains(e.Name.LocalName)).ToDictionary(e => e.Name.LocalName, e => e.Value);
                var action = verb == "Sync" ? (string)record.Attribute("action") ?? "AddChange" : verb;
                Process(s, values, action);
            }
            return result;
        }

        private void Process(Structure s, Dictionary<string, string> values, string action)
        {
            var missing = s.Keys.FirstOrDefault(k => !values.TryGetValue(k, out var v) || v == "");
            if (missing != null)
            {
                throw new InvalidOperationException($"BMXAA4195E - A value is required for the {missing} field on the {s.MainObject} object.");
            }
            var existing = s.Records.FirstOrDefault(r => s.Keys.All(k => r.TryGetValue(k, out var v) && v == values[k]));
            var key = string.Join(", ", s.Keys.Select(k => k + "=" + values[k]));
            switch (action.ToLowerInvariant())
            {
                case "create":
                case "add":
                    if (existing != null)
                    {
                        throw new InvalidOperationException($"BMXAA4129E - The record for {key} already exists in the {s.MainObject} object.");
                    }
                    s.Records.Add(values);
                    break;
                case "addchange":
                    if (existing == null)
                    {
                        s.Records.Add(values);
                    }
                    else
                    {
                        foreach (var pair in values)
                        {
                            existing[pair.Key] = pair.Value;
                        }
                    }
                    break;
                case "update":
                case "change":
                case "replace":
                case "delete":
                    if (existing == null)
                    {
                        throw new InvalidOperationException($"BMXAA4153E - The record for {key} does not exist in the {s.MainObject} object.");
                    }
                    if (action.Equals("replace", StringComparison.OrdinalIgnoreCase))
                    {
                        existing.Clear();
                    }
                    if (action.Equals("delete", StringComparison.OrdinalIgnoreCase))
                    {
                        s.Records.Remove(existing);
                    }
                    else
                    {
                        foreach (var pair in values)
                        {
                            existing[pair.Key] = pair.Value;
                        }
                    }
                    break;
                default:
                    throw new InvalidOperationException("Unknown action " + action);
            }
        }

        private static List<Dictionary<string, string>> Query(Structure s, XElement call)
        {
            var query = call.Elements().FirstOrDefault(e => e.Name.LocalName == s.Name + "Query");
            var conditions = new List<Func<Dictionary<string, string>, bool>>();
            var where = query?.Elements().FirstOrDefault(e => e.Name.LocalName == "WHERE")?.Value.Trim();
            if (!string.IsNullOrEmpty(where))
            {
                // The stand-in understands "FIELD = 'value'" terms joined by AND.
                foreach (var term in Regex.Split(where, @"\s+and\s+", RegexOptions.IgnoreCase))
                {
                    var m = Regex.Match(term.Trim(), @"^(\w+)\s*(=|!=|<>|<=|>=|<|>)\s*'([^']*)'$");
                    // The WHERE text is never run as SQL, as Maximo runs it; anything beyond the
                    // simple terms above, such as OR, LIKE, parentheses or an unquoted number, is
                    // refused here with BMXAA4087E.
                    if (!m.Success || !s.Fields.Contains(m.Groups[1].Value.ToUpperInvariant()))
                    {
                        throw new InvalidOperationException("BMXAA4087E - The WHERE clause is not valid: " + where);
                    }
                    conditions.Add(Condition(m.Groups[1].Value.ToUpperInvariant(), m.Groups[2].Value == "<>" ? "!=" : m.Groups[2].Value, m.Groups[3].Value));
                }
            }
            var filters = query?.Elements().FirstOrDefault(e => e.Name.LocalName == s.MainObject)?.Elements().ToList() ?? new List<XElement>();
            var fieldConditions = filters.Where(f => s.Fields.Contains(f.Name.LocalName))
                .Select(f => Condition(f.Name.LocalName, (string)f.Attribute("operator") ?? "=", f.Value)).ToList();
            var or = (string)query?.Attribute("operandMode") == "OR";
            IEnumerable<Dictionary<string, string>> found = s.Records.Where(r => conditions.All(c => c(r))
                && (fieldConditions.Count == 0 || (or ? fieldConditions.Any(c => c(r)) : fieldConditions.All(c => c(r)))));
            var orderBy = (string)query?.Attribute("orderby");
            if (!string.IsNullOrEmpty(orderBy))
            {
                // The orderby value is taken as one field name, sorted ascending as ordinal text.
                // A value such as "ASSETNUM DESC" names no field, so every record sorts by "" and
                // keeps its stored order.
                found = found.OrderBy(r => r.TryGetValue(orderBy.ToUpperInvariant(), out var v) ? v : "", StringComparer.Ordinal);
            }
            found = found.Skip((int?)call.Attribute("rsStart") ?? 0);
            var maxItems = (int?)call.Attribute("maxItems") ?? 0;
            return (maxItems > 0 ? found.Take(maxItems) : found).ToList();
        }

        private static Func<Dictionary<string, string>, bool> Condition(string field, string op, string value)
        {
            return r =>
            {
                var actual = r.TryGetValue(field, out var v) ? v ?? "" : "";
                var c = string.Compare(actual, value, StringComparison.OrdinalIgnoreCase);
                switch (op)
                {
                    case "!=": return c != 0;
                    case "<": return c < 0;
                    case "<=": return c <= 0;
                    case ">": return c > 0;
                    case ">=": return c >= 0;
                    case "SW": return actual.StartsWith(value, StringComparison.OrdinalIgnoreCase);
                    case "EW": return actual.EndsWith(value, StringComparison.OrdinalIgnoreCase);
                    default: return c == 0;
                }
            };
        }

        /// <summary>Document/literal WSDL in the layout of Maximo's object-structure services, schema included.</summary>
        private XElement CreateWsdl(Structure s)
        {
            XNamespace tns = "http://www.ibm.com/maximo/wsdl/" + s.Name;
            var verbs = new[] { "Query", "Create", "Update", "Delete", "Sync" };
            // Every field is an optional xsd:string. Maximo's schemas give each field its own
            // type, such as MXStringType or MXDateTimeType, so a client generated from this WSDL
            // sees plain strings.
            XElement Field(string f) => new XElement(Xsd + "element", new XAttribute("name", f), new XAttribute("type", "xsd:string"), new XAttribute("minOccurs", 0),
                s.Keys.Contains(f) ? new XElement(Xsd + "annotation", new XElement(Xsd + "documentation", "Unique Key Component")) : null);
            XElement Wrapper(string name, params XElement[] children) => new XElement(Xsd + "element", new XAttribute("name", name),
                new XElement(Xsd + "complexType", new XElement(Xsd + "sequence", children)));
            XElement Part(string name, string type) => new XElement(Xsd + "element", new XAttribute("name", name), new XAttribute("type", "max:" + type));
            XElement Binding(string suffix, XNamespace soap) => new XElement(Wsdl + "binding", new XAttribute("name", s.Name + suffix + "Binding"), new XAttribute("type", "tns:" + s.Name + "PortType"),
                new XElement(soap + "binding", new XAttribute("transport", "http://schemas.xmlsoap.org/soap/http"), new XAttribute("style", "document")),
                verbs.Select(v => new XElement(Wsdl + "operation", new XAttribute("name", v + s.Name),
                    new XElement(soap + "operation", new XAttribute("soapAction", "urn:processDocument"), new XAttribute("style", "document")),
                    new XElement(Wsdl + "input", new XElement(soap + "body", new XAttribute("use", "literal"))),
                    new XElement(Wsdl + "output", new XElement(soap + "body", new XAttribute("use", "literal"))))));
            var address = baseAddress + "/meaweb/services/" + s.Name;
            return new XElement(Wsdl + "definitions", new XAttribute("name", s.Name), new XAttribute("targetNamespace", tns),
                new XAttribute(XNamespace.Xmlns + "wsdl", Wsdl), new XAttribute(XNamespace.Xmlns + "soap", Soap11), new XAttribute(XNamespace.Xmlns + "soap12", Soap12),
                new XAttribute(XNamespace.Xmlns + "xsd", Xsd), new XAttribute(XNamespace.Xmlns + "max", Max), new XAttribute(XNamespace.Xmlns + "tns", tns),
                new XElement(Wsdl + "types",
                    new XElement(Xsd + "schema", new XAttribute("targetNamespace", Max), new XAttribute("elementFormDefault", "qualified"),
                        new XElement(Xsd + "complexType", new XAttribute("name", s.Name + "QueryType"), new XElement(Xsd + "sequence",
                            new XElement(Xsd + "element", new XAttribute("name", "WHERE"), new XAttribute("type", "xsd:string"), new XAttribute("minOccurs", 0)),
                            new XElement(Xsd + "element", new XAttribute("name", s.MainObject), new XAttribute("minOccurs", 0),
                                new XElement(Xsd + "complexType", new XElement(Xsd + "sequence", s.Fields.Select(Field)))))),
                        new XElement(Xsd + "complexType", new XAttribute("name", s.Name + "_" + s.MainObject + "Type"), new XElement(Xsd + "sequence", s.Fields.Select(Field))),
                        new XElement(Xsd + "complexType", new XAttribute("name", s.Name + "SetType"), new XElement(Xsd + "sequence",
                            new XElement(Xsd + "element", new XAttribute("name", s.MainObject), new XAttribute("type", "max:" + s.Name + "_" + s.MainObject + "Type"),
                                new XAttribute("minOccurs", 0), new XAttribute("maxOccurs", "unbounded")))),
                        Wrapper("Query" + s.Name, Part(s.Name + "Query", s.Name + "QueryType")),
                        Wrapper("Query" + s.Name + "Response", Part(s.Name + "Set", s.Name + "SetType")),
                        verbs.Skip(1).SelectMany(v => new[] { Wrapper(v + s.Name, Part(s.Name + "Set", s.Name + "SetType")), Wrapper(v + s.Name + "Response") }))),
                verbs.SelectMany(v => new[] { v + s.Name, v + s.Name + "Response" }).Select(m => new XElement(Wsdl + "message", new XAttribute("name", m),
                    new XElement(Wsdl + "part", new XAttribute("name", "parameters"), new XAttribute("element", "max:" + m)))),
                new XElement(Wsdl + "portType", new XAttribute("name", s.Name + "PortType"), verbs.Select(v => new XElement(Wsdl + "operation", new XAttribute("name", v + s.Name),
                    new XElement(Wsdl + "input", new XAttribute("message", "tns:" + v + s.Name)),
                    new XElement(Wsdl + "output", new XAttribute("message", "tns:" + v + s.Name + "Response"))))),
                Binding("SOAP11", Soap11), Binding("SOAP12", Soap12),
                new XElement(Wsdl + "service", new XAttribute("name", s.Name),
                    new XElement(Wsdl + "port", new XAttribute("name", s.Name + "SOAP11Port"), new XAttribute("binding", "tns:" + s.Name + "SOAP11Binding"),
                        new XElement(Soap11 + "address", new XAttribute("location", address))),
                    new XElement(Wsdl + "port", new XAttribute("name", s.Name + "SOAP12Port"), new XAttribute("binding", "tns:" + s.Name + "SOAP12Binding"),
                        new XElement(Soap12 + "address", new XAttribute("location", address)))));
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
