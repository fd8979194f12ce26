/*
 * Rewrites the stored application setting of FlowApplicationOverview portlets, and reports itself
 * as migration version 6.4.0.4. Execute first runs a raw query in the unit of work's session to
 * collect each portlet property keyed ApplicationIdentifier, together with its property Id. It
 * then hands each collected pair to the property service, which stores the identifier as a small
 * JSON object under the key Application. Reading finishes completely before any property is
 * modified.
 */
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationOverview.Migrations
{
    public class FlowApplicationOverviewMigration6305To6306 : IMigration
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IPortletPropertyService portletPropertyService;
        private readonly JavaScriptSerializer serializer;

        public FlowApplicationOverviewMigration6305To6306(
            IPortletPropertyService portletPropertyService,
            PortalUnitOfWork portalUnitOfWork,
            JavaScriptSerializer serializer)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.portletPropertyService = portletPropertyService ?? throw new ArgumentNullException(nameof(portletPropertyService));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        public Version MigrationVersion
        {
            get { return new Version(6, 4, 0, 4); }
        }

        public void Execute()
        {
            // Rows are buffered here so that the data reader is disposed before Modify works on
            // the same session.
            var foundProperties = new List<UpdateModel>();
            using (var dbCommand = portalUnitOfWork.GetSession().Connection.CreateCommand())
            {
                dbCommand.CommandText = $"select pp.Id 'PropertyId', pp.PropertyValue 'ApplicationIdentifier' " +
                                        $"from Portlet p join PortletProperty pp on p.Id = pp.PortletId\n" +
                                        $"where p.PortletType='FlowApplicationOverview' and pp.PropertyKey='ApplicationIdentifier'";
                // Enlisting puts the raw command in the session's current transaction, alongside
                // the later property updates.
                portalUnitOfWork.GetSession().Transaction.Enlist(dbCommand);
                using (var dataReader = dbCommand.ExecuteReader())
                {
                    while (dataReader.Read())
                    {
                        // Both columns are read by position, 0 being pp.Id and 1 the property
                        // value, and kept as strings.
                        foundProperties.Add(new UpdateModel(dataReader[0].ToString(), dataReader[1].ToString()));
                    }
                }
            }

            foreach (var foundProperty in foundProperties)
            {
                // The result has the form {"Id":"<guid>","Name":""}. A value that is not a GUID
                // makes Guid.Parse throw, which stops the loop part way through.
                var value = serializer.Serialize(new
                {
                    Id = Guid.Parse(foundProperty.ApplicationIdentifier),
                    Name = string.Empty
                });
                // The existing property row, found by its Id, receives the new key Application and
                // the JSON value.
                portletPropertyService.Modify(Convert.ToInt32(foundProperty.PropertyId), "Application", value);
            }
        }
    }

    public class UpdateModel
    {
        public UpdateModel(string propertyId, string applicationIdentifier)
        {
            ApplicationIdentifier = applicationIdentifier;
            PropertyId = propertyId;
        }

        public string ApplicationIdentifier { get; set; }
        public string PropertyId { get; set; }
    }
}
