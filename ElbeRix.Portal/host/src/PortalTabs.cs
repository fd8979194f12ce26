// Stand-in for the Portal's own tab API (the Portal is not in the code base): the calls ElbeRix.Portal.Interop's
// PortalCaller makes for the Flow server's application packages - isAlive, the list of tabs (all or by codes), export
// and import of tabs with their portlets. Tabs live in the example host's portal database ([Tab], [Portlet].TabId); the
// caller's SITTING_KEY must be a session of the Flow server.
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using NServiceKit.ServiceHost;
using NServiceKit.Text;

namespace ElbeRix.Portal.Host
{
    /// <summary>
    /// NServiceKit routes each of these request types to the matching Get or Post overload of
    /// PortalTabService.
    /// </summary>
    [Route("/api/isAlive", "GET")]
    public class IsAliveRequest
    {
    }

    [Route("/api/listOfTabs", "GET")]
    public class TabsRequest
    {
    }

    [Route("/api/listOfTabsByCodes", "POST")]
    public class TabsByCodesRequest
    {
        /// <summary>
        /// These are matched against Tab.Code; a null list is treated as empty and returns no tabs
        /// at all, not every tab.
        /// </summary>
        public List<Guid> Codes { get; set; }
    }

    [Route("/api/exportTabs", "POST")]
    public class ExportTabsRequest
    {
        /// <summary>
        /// These are Tab row ids; a null list exports nothing.
        /// </summary>
        public List<int> Ids { get; set; }
    }

    /// <summary>
    /// The Data it inherits is the JSON string that Post(ExportTabsRequest) produced.
    /// </summary>
    [Route("/api/importTabsFromPackageSolution", "POST")]
    public class ImportTabsRequest : TabImportViewModel
    {
    }

    public class TabViewModel : TabBaseViewModel
    {
        public Guid Code { get; set; }

        public string Title { get; set; }
    }

    /// <summary>A tab as an export carries it: its portlets with configuration and properties.</summary>
    public class ExportedTab
    {
        public string Title { get; set; }

        public List<ExportedPortlet> Portlets { get; set; } = new List<ExportedPortlet>();
    }

    public class ExportedPortlet
    {
        /// <summary>
        /// This is the portlet's id in the exporting database; import uses it only as the key from
        /// old to new ids.
        /// </summary>
        public int Id { get; set; }

        public string PortletType { get; set; }

        public string InternalName { get; set; }

        public string Title { get; set; }

        public string Configuration { get; set; }

        /// <summary>
        /// PropertyKey values must be unique per portlet, or ToDictionary throws an
        /// ArgumentException during export.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }
    }

    /// <summary>
    /// This is resolved through the request scope, so unitOfWork is the same instance the response
    /// filter commits.
    /// </summary>
    public class PortalTabService : BaseService
    {
        private readonly PortalUnitOfWork unitOfWork;
        private readonly IEnumerable<IPluginPackage> packages;

        public PortalTabService(PortalUnitOfWork unitOfWork, IEnumerable<IPluginPackage> packages, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.unitOfWork = unitOfWork ?? throw new ArgumentNullException(nameof(unitOfWork));
            this.packages = packages ?? throw new ArgumentNullException(nameof(packages));
        }

        /// <summary>
        /// This is true when BaseService's WebSession is not null.
        /// </summary>
        public bool Get(IsAliveRequest request) => WebSession != null;

        public List<TabViewModel> Get(TabsRequest request) => Tabs(null);

        /// <summary>
        /// A null Codes list becomes empty here, unlike Get(TabsRequest), which passes null to get
        /// every tab.
        /// </summary>
        public List<TabViewModel> Post(TabsByCodesRequest request) => Tabs(request.Codes ?? new List<Guid>());

        /// <summary>The tabs with their portlets as JSON, and the workflows the portlets' plug-ins name. The portal
        /// queries on database connectors are not part of this host, so no connector is named.</summary>
        public ExportViewModel Post(ExportTabsRequest request)
        {
            _ = WebSession;
            var tabs = new List<ExportedTab>();
            var workflows = new HashSet<Guid>();
            // All tabs are read, then filtered in memory. Ids without a tab are skipped, and the
            // output follows tab Id order, not the request's order.
            foreach (var tab in Tabs(null).Where(t => (request.Ids ?? new List<int>()).Contains(t.Id)))
            {
                var exported = new ExportedTab { Title = tab.Title };
                // Ids come from plain SQL in id order, and each portlet is then loaded through the
                // repository to get its properties.
                foreach (var id in Ids("SELECT Id FROM Portlet WHERE TabId = @p0 ORDER BY Id", tab.Id))
                {
                    var portlet = unitOfWork.PortletRepository.GetById(id);
                    exported.Portlets.Add(new ExportedPortlet
                    {
                        Id = portlet.Id, PortletType = portlet.PortletType, InternalName = portlet.InternalName, Title = portlet.Title, Configuration = portlet.Configuration,
                        Properties = portlet.Properties.ToDictionary(p => p.PropertyKey, p => p.PropertyValue)
                    });
                    // The package is the one whose Code equals the portlet type. A missing package
                    // or a null map adds nothing, and the HashSet keeps each workflow once across
                    // all tabs.
                    workflows.UnionWith(Package(portlet.PortletType)?.GetAssociatedWorkflows(id)?.Keys ?? Enumerable.Empty<Guid>());
                }

                tabs.Add(exported);
            }

            // The workflows list comes from the HashSet, so it holds each id once with no set
            // order.
            return new ExportViewModel { Value = JsonSerializer.SerializeToString(tabs), Workflows = workflows.ToList(), Connectors = new List<string>() };
        }

        /// <summary>Makes the exported tabs anew (new codes, new portlet ids that the plug-ins carry over to the
        /// portlets that name each other) and answers the new tab codes in the order of the package.</summary>
        public TabImportResultViewModel Post(ImportTabsRequest request)
        {
            _ = WebSession;
            var codes = new List<Guid>();
            var portletIds = new Dictionary<int, int>();
            // A null deserialisation result imports no tabs.
            foreach (var tab in JsonSerializer.DeserializeFromString<List<ExportedTab>>(request.Data) ?? new List<ExportedTab>())
            {
                // Every import gets new codes, so it cannot clash with existing tabs. The code is
                // stored as text and read back with Guid.Parse in Tabs.
                var code = Guid.NewGuid();
                var tabId = Insert("INSERT INTO Tab (Code, Title) VALUES (@p0, @p1)", code.ToString(), tab.Title);
                foreach (var portlet in tab.Portlets)
                {
                    var id = Insert("INSERT INTO Portlet (PortletType, InternalName, Title, Configuration, TabId) VALUES (@p0, @p1, @p2, @p3, @p4)",
                        portlet.PortletType, portlet.InternalName, portlet.Title, portlet.Configuration, tabId);
                    // If two exported portlets carry the same old Id, the later one wins.
                    portletIds[portlet.Id] = id;
                    foreach (var property in portlet.Properties ?? new Dictionary<string, string>())
                    {
                        Insert("INSERT INTO PortletProperty (PortletId, PropertyKey, PropertyValue) VALUES (@p0, @p1, @p2)", id, property.Key, property.Value);
                    }
                }

                codes.Add(code);
            }

            // This second pass runs after every portlet of every tab has been inserted, so each
            // plug-in gets the complete map, including ids of portlets in later tabs.
            foreach (var (portletType, id) in portletIds.Values.Select(id => (unitOfWork.PortletRepository.GetById(id).PortletType, id)))
            {
                Package(portletType)?.SetNewPortletIds(id, portletIds);
            }

            // There is one new code per imported tab, in the package's order.
            return new TabImportResultViewModel { NewTabCodes = codes };
        }

        /// <summary>
        /// This returns null when no package's Code matches, and the callers skip such portlets
        /// with ?.
        /// </summary>
        private IPluginPackage Package(string portletType) => packages.FirstOrDefault(p => p.Code == portletType);

        private List<TabViewModel> Tabs(List<Guid> codes)
        {
            _ = WebSession;
            var tabs = new List<TabViewModel>();
            using (var command = unitOfWork.CreateCommand("SELECT Id, Code, Title FROM Tab ORDER BY Id"))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // A Code that is not Guid text makes Guid.Parse throw a FormatException. A
                    // NULL Title comes back as DBNull, which as string turns into null.
                    tabs.Add(new TabViewModel { Id = Convert.ToInt32(reader[0]), Code = Guid.Parse(reader[1].ToString()), Title = reader[2] as string });
                }
            }

            // A null list returns every tab; otherwise unknown codes are ignored, and the order
            // stays by Id.
            return codes == null ? tabs : tabs.Where(t => codes.Contains(t.Code)).ToList();
        }

        private List<int> Ids(string sql, params object[] values)
        {
            // The SQL names the values @p0, @p1 and so on, in argument order.
            using (var command = unitOfWork.CreateCommand(sql, values))
            using (var reader = command.ExecuteReader())
            {
                var ids = new List<int>();
                while (reader.Read())
                {
                    ids.Add(Convert.ToInt32(reader[0]));
                }

                return ids;
            }
        }

        private int Insert(string sql, params object[] values)
        {
            // An example is inserting a Tab row; the next query then returns its new AUTOINCREMENT
            // Id.
            using (var command = unitOfWork.CreateCommand(sql, values))
            {
                command.ExecuteNonQuery();
            }

            // SQLite's last_insert_rowid is per connection, so this returns the row just inserted
            // only because both commands go through the same unit of work. Convert.ToInt32 throws
            // an OverflowException above int.MaxValue.
            using (var command = unitOfWork.CreateCommand("SELECT last_insert_rowid()"))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }
    }
}
