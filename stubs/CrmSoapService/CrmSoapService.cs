// Stands in for the Dynamics CRM 4.0 web services of one organization: POST {base}crmservice.asmx
// answers Create, Update, Delete, Execute(WhoAmIRequest) and Execute(ExecuteFetchRequest) (FetchXML with attributes, nested
// and/or filters, conditions and orders), POST {base}MetadataService.asmx answers
// Execute(RetrieveAllEntitiesRequest / RetrieveAttributeRequest). Records of the entities account and
// contact live in memory. Calls need the configured user (HTTP Basic) and organization name (the
// CrmAuthenticationToken header); errors come back as SOAP faults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace CrmSoapService
{
    public class CrmSoapService : IDisposable
    {
        private static readonly XNamespace Ws = "http://schemas.microsoft.com/crm/2007/WebServices";
        private static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        private class Attribute
        {
            public string Name, Type, Label;
            public (int Value, string Label)[] Options = new (int, string)[0];
        }

        private class Entity
        {
            public string Name, Label;
            public Attribute[] Attributes;
            public string PrimaryKey => Name + "id";
            public readonly List<Dictionary<string, string>> Records = new List<Dictionary<string, string>>();
        }

        private readonly Dictionary<string, Entity> entities = new Dictionary<string, Entity>();
        private readonly HttpListener listener = new HttpListener();
        private readonly string organization, user, password;

        private CrmSoapService(string baseAddress, string organization, string user, string password)
        {
            this.organization = organization;
            this.user = user;
            this.password = password;
            Attribute A(string name, string type, string label, params (int, string)[] options) => new Attribute { Name = name, Type = type, Label = label, Options = options };
            var state = A("statecode", "State", "Status", (0, "Active"), (1, "Inactive"));
            var status = A("statuscode", "Status", "Status Reason", (1, "Active"), (2, "Inactive"));
            Add(new Entity { Name = "account", Label = "Account", Attributes = new[] { A("accountid", "PrimaryKey", "Account"), A("name", "String", "Account Name"),
                A("accountnumber", "String", "Account Number"), A("description", "Memo", "Description"), A("numberofemployees", "Integer", "Number of Employees"),
                A("revenue", "Money", "Annual Revenue"), A("industrycode", "Picklist", "Industry", (1, "Accounting"), (2, "Agriculture"), (3, "Consulting")), state, status } });
            Add(new Entity { Name = "contact", Label = "Contact", Attributes = new[] { A("contactid", "PrimaryKey", "Contact"), A("firstname", "String", "First Name"),
                A("lastname", "String", "Last Name"), A("emailaddress1", "String", "E-mail"), A("parentcustomerid", "Customer", "Parent Customer"),
                A("birthdate", "DateTime", "Birthday"), A("donotemail", "Boolean", "Do not allow E-mails"), state, status } });
            listener.Prefixes.Add(baseAddress.TrimEnd('/') + "/");
            listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
            listener.Start();
            Task.Run(Serve);
        }

        /// <summary>Listens on e.g. http://127.0.0.1:5555/mscrmservices/2007/ (the connector's url setting).</summary>
        public static CrmSoapService Start(string baseAddress, string organization, string user, string password) => new CrmSoapService(baseAddress, organization, user, password);

        public static void Main(string[] args)
        {
            using (Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5555/mscrmservices/2007/", args.Length > 1 ? args[1] : "ElbeRix",
                args.Length > 2 ? args[2] : "crmadmin", args.Length > 3 ? args[3] : "crmadmin"))
            {
                Console.WriteLine("CRM stand-in listening; press Enter to stop");
                Console.ReadLine();
            }
        }

        public void Dispose() => listener.Close();

        private void Add(Entity entity) => entities.Add(entity.Name, entity);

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
            var identity = context.User?.Identity as HttpListenerBasicIdentity;
            var name = identity?.Name ?? "";
            // Only HTTP Basic is accepted, with the user name alone or after a backslash; NTLM and
            // Negotiate, which CRM on premises can use, get 401 here.
            if ((name != user && !name.EndsWith("\\" + user)) || identity.Password != password)
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"crm\"");
                Write(context.Response, 401, "text/plain", "Unauthorized");
                return;
            }
            var path = context.Request.Url.AbsolutePath.ToLowerInvariant();
            var metadata = path.EndsWith("/metadataservice.asmx");
            if (context.Request.HttpMethod != "POST" || !(metadata || path.EndsWith("/crmservice.asmx")))
            {
                Write(context.Response, 404, "text/plain", "Not found");
                return;
            }

            XDocument request;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                request = XDocument.Parse(reader.ReadToEnd());
            }
            try
            {
                var token = request.Root.Element(Env + "Header")?.Elements().FirstOrDefault(e => e.Name.LocalName == "CrmAuthenticationToken");
                // Only OrganizationName is read from the token; AuthenticationType and CallerId
                // are ignored, so no caller is impersonated.
                if (Child(token, "OrganizationName")?.Value != organization)
                {
                    throw new InvalidOperationException("The organization in the CrmAuthenticationToken is not known: " + Child(token, "OrganizationName")?.Value);
                }
                var call = request.Root.Element(Env + "Body").Elements().First();
                var result = metadata ? AnswerMetadata(call) : Answer(call);
                result.Add(new XAttribute(XNamespace.Xmlns + "c", Ws), new XAttribute(XNamespace.Xmlns + "xsi", Xsi));
                Write(context.Response, 200, "text/xml; charset=utf-8", new XDocument(new XElement(Env + "Envelope", new XElement(Env + "Body", result))).ToString());
            }
            catch (InvalidOperationException e)
            {
                // The fault detail carries only a description, without the error code and type
                // that CRM puts beside it.
                var fault = new XElement(Env + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", "Server was unable to process request."),
                    new XElement("detail", new XElement("error", new XElement("description", e.Message))));
                Write(context.Response, 500, "text/xml; charset=utf-8",
                    new XDocument(new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Env), new XElement(Env + "Body", fault))).ToString());
            }
        }

        private static XElement Child(XElement element, string localName) => element?.Elements().FirstOrDefault(e => e.Name.LocalName == localName);

        private static string TypeOf(XElement element) => ((string)element.Attribute(Xsi + "type"))?.Split(':').Last();

        private static XElement Typed(string name, string type, params object[] content) => new XElement(Ws + name, new XAttribute(Xsi + "type", "c:" + type), content);

        private Entity GetEntity(string name) =>
            name != null && entities.TryGetValue(name, out var entity) ? entity : throw new InvalidOperationException($"The entity with a name = '{name}' was not found in the MetadataCache.");

        private XElement Answer(XElement call)
        {
            switch (call.Name.LocalName)
            {
                case "Create":
                {
                    var (entity, values) = ReadEntity(Child(call, "entity"));
                    var id = values.TryGetValue(entity.PrimaryKey, out var given) && given != null ? given : Guid.NewGuid().ToString();
                    if (entity.Records.Any(r => r[entity.PrimaryKey] == id))
                    {
                        throw new InvalidOperationException($"Cannot insert duplicate key: {entity.Name} With Id = {id} already exists");
                    }
                    values[entity.PrimaryKey] = id;
                    entity.Records.Add(values);
                    return new XElement(Ws + "CreateResponse", new XElement(Ws + "CreateResult", id));
                }
                case "Update":
                {
                    var (entity, values) = ReadEntity(Child(call, "entity"));
                    var record = Find(entity, values.TryGetValue(entity.PrimaryKey, out var id) ? id : null);
                    foreach (var pair in values)
                    {
                        record[pair.Key] = pair.Value;
                    }
                    return new XElement(Ws + "UpdateResponse");
                }
                case "Delete":
                {
                    var entity = GetEntity(Child(call, "entityName")?.Value);
                    entity.Records.Remove(Find(entity, Child(call, "id")?.Value));
                    return new XElement(Ws + "DeleteResponse");
                }
                case "Execute":
                {
                    var request = Child(call, "Request");
                    if (TypeOf(request) == "WhoAmIRequest")
                    {
                        // The response is empty here; CRM fills in UserId, BusinessUnitId and
                        // OrganizationId.
                        return new XElement(Ws + "ExecuteResponse", Typed("Response", "WhoAmIResponse"));
                    }
                    if (TypeOf(request) != "ExecuteFetchRequest")
                    {
                        throw new InvalidOperationException("The stand-in does not serve the request " + TypeOf(request));
                    }
                    return new XElement(Ws + "ExecuteResponse", Typed("Response", "ExecuteFetchResponse", new XElement(Ws + "FetchXmlResult", Fetch(XElement.Parse(Child(request, "FetchXml").Value)).ToString())));
                }
                // Retrieve, RetrieveMultiple and every other message not named above get a fault
                // here, though CRM serves them.
                default:
                    throw new InvalidOperationException("The stand-in does not serve the operation " + call.Name.LocalName);
            }
        }

        private Dictionary<string, string> Find(Entity entity, string id)
        {
            return entity.Records.FirstOrDefault(r => Guid.TryParse(id, out var g) && Guid.TryParse(r[entity.PrimaryKey], out var k) && g == k)
                ?? throw new InvalidOperationException($"{entity.Name} With Id = {id} Does Not Exist");
        }

        private (Entity, Dictionary<string, string>) ReadEntity(XElement element)
        {
            var entity = GetEntity((string)element?.Attribute("Name"));
            var values = new Dictionary<string, string>();
            foreach (var property in Child(element, "Properties")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var name = (string)property.Attribute("Name");
                if (entity.Attributes.All(a => a.Name != name))
                {
                    throw new InvalidOperationException($"'{entity.Name}' entity doesn't contain attribute with Name = '{name}'.");
                }
                var value = Child(property, "Value");
                // Values are stored as raw text with no check against the attribute's type or
                // picklist options, where CRM rejects a value that does not fit.
                values[name] = value == null || (string)value.Attribute("IsNull") == "true" ? null : value.Value;
            }
            return (entity, values);
        }

        /// <summary>
        /// Only the first entity element and its attribute, filter and order children count:
        /// link-entity, all-attributes, count, page and paging-cookie are ignored, and morerecords
        /// is always 0.
        /// </summary>
        private XElement Fetch(XElement fetch)
        {
            var query = fetch.Element("entity");
            var entity = GetEntity((string)query?.Attribute("name"));
            var names = query.Elements("attribute").Select(a => (string)a.Attribute("name")).ToList();
            IEnumerable<Dictionary<string, string>> found = entity.Records.Where(r => query.Elements("filter").All(f => Matches(f, r)));
            foreach (var order in query.Elements("order").Reverse())
            {
                var attribute = (string)order.Attribute("attribute");
                var sorted = found.OrderBy(r => r.TryGetValue(attribute, out var v) ? v : null, Comparer<string>.Create(Compare));
                found = (string)order.Attribute("descending") == "true" ? sorted.Reverse() : sorted;
            }
            // Each value comes back as its stored text, without the formatting attributes CRM adds
            // to picklist, lookup and date values in a fetch result.
            return new XElement("resultset", new XAttribute("morerecords", 0), found.Select(r => new XElement("result",
                names.Where(n => r.TryGetValue(n, out var v) && v != null).Select(n => new XElement(n, r[n])))));
        }

        private static bool Matches(XElement filter, Dictionary<string, string> record)
        {
            var parts = filter.Elements("condition").Select(c => Condition(c, record)).Concat(filter.Elements("filter").Select(f => Matches(f, record))).ToList();
            return (string)filter.Attribute("type") == "or" ? parts.Count == 0 || parts.Any(p => p) : parts.All(p => p);
        }

        private static bool Condition(XElement condition, Dictionary<string, string> record)
        {
            var actual = record.TryGetValue((string)condition.Attribute("attribute"), out var v) ? v : null;
            var value = (string)condition.Attribute("value");
            switch ((string)condition.Attribute("operator"))
            {
                case "null": return actual == null;
                case "not-null": return actual != null;
                case "eq": return actual != null && Compare(actual, value) == 0;
                case "ne": return actual == null || Compare(actual, value) != 0;
                case "gt": return actual != null && Compare(actual, value) > 0;
                case "ge": return actual != null && Compare(actual, value) >= 0;
                case "lt": return actual != null && Compare(actual, value) < 0;
                case "le": return actual != null && Compare(actual, value) <= 0;
                case "like": return actual != null && Like(actual, value);
                case "not-like": return actual == null || !Like(actual, value);
                default: throw new InvalidOperationException("The condition operator is not valid: " + condition.Attribute("operator"));
            }
        }

        private static bool Like(string actual, string pattern) =>
            Regex.IsMatch(actual, "^" + Regex.Escape(pattern ?? "").Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static int Compare(string a, string b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            if (decimal.TryParse(a, NumberStyles.Any, CultureInfo.InvariantCulture, out var x) && decimal.TryParse(b, NumberStyles.Any, CultureInfo.InvariantCulture, out var y))
            {
                return x.CompareTo(y);
            }
            if (Guid.TryParse(a, out var g) && Guid.TryParse(b, out var h))
            {
                return g.CompareTo(h);
            }
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private XElement AnswerMetadata(XElement call)
        {
            var request = Child(call, "Request");
            switch (call.Name.LocalName == "Execute" ? TypeOf(request) : call.Name.LocalName)
            {
                // The MetadataItems and RetrieveAsIfPublished fields are ignored, so every entity
                // comes back with all its attributes whatever the request asks for.
                case "RetrieveAllEntitiesRequest":
                    return new XElement(Ws + "ExecuteResponse", Typed("Response", "RetrieveAllEntitiesResponse", new XElement(Ws + "CrmMetadata",
                        entities.Values.Select(e => Typed("CrmMetadata", "EntityMetadata", new XElement(Ws + "LogicalName", e.Name), Label("DisplayName", e.Label),
                            new XElement(Ws + "IsCustomEntity", "false"), new XElement(Ws + "IsCustomizable", "true"), new XElement(Ws + "PrimaryKey", e.PrimaryKey),
                            new XElement(Ws + "Attributes", e.Attributes.Select(a => AttributeMetadata("Attribute", a))))))));
                case "RetrieveAttributeRequest":
                    var entity = GetEntity(Child(request, "EntityLogicalName")?.Value);
                    var attribute = entity.Attributes.FirstOrDefault(a => a.Name == Child(request, "LogicalName")?.Value)
                        ?? throw new InvalidOperationException($"'{entity.Name}' entity doesn't contain attribute with Name = '{Child(request, "LogicalName")?.Value}'.");
                    return new XElement(Ws + "ExecuteResponse", Typed("Response", "RetrieveAttributeResponse", AttributeMetadata("AttributeMetadata", attribute)));
                default:
                    throw new InvalidOperationException("The stand-in does not serve the request " + TypeOf(request));
            }
        }

        private static XElement Label(string name, string text) =>
            new XElement(Ws + name, new XElement(Ws + "LocLabels", new XElement(Ws + "LocLabel", new XElement(Ws + "Label", text), new XElement(Ws + "LanguageCode", 1033))),
                new XElement(Ws + "UserLocLabel", new XElement(Ws + "Label", text), new XElement(Ws + "LanguageCode", 1033)));

        private static XElement AttributeMetadata(string name, Attribute a)
        {
            var withOptions = a.Type == "Picklist" || a.Type == "Status" || a.Type == "State";
            return Typed(name, withOptions ? a.Type + "AttributeMetadata" : "AttributeMetadata",
                new XElement(Ws + "LogicalName", a.Name), Label("DisplayName", a.Label), new XElement(Ws + "AttributeType", a.Type),
                new XElement(Ws + "IsCustomField", "false"), new XElement(Ws + "RequiredLevel", a.Type == "PrimaryKey" ? "SystemRequired" : "None"),
                new XElement(Ws + "ValidForCreate", "true"), new XElement(Ws + "ValidForUpdate", a.Type == "PrimaryKey" ? "false" : "true"), new XElement(Ws + "ValidForRead", "true"),
                withOptions ? new XElement(Ws + "Options", a.Options.Select(o => new XElement(Ws + "Option", Label("Label", o.Label),
                    new XElement(Ws + "Value", new XAttribute("formattedvalue", o.Value), o.Value)))) : null);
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
