using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.Dynamics.CRM;
using ElbeRix.Flow.Connector.Dynamics.CRM.CRM;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.EditorControls;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.Filtering;
using ElbeRix.Flow.Connector.Dynamics.CRM.CrmService;
using ElbeRix.Flow.Connector.Dynamics.CRM.Execute;
using ElbeRix.Flow.Connector.Dynamics.CRM.MetadataService;
using ElbeRix.Flow.Connector.Dynamics.CRM.TaskConfig;
using ElbeRix.Flow.Connector.TaskConfig;
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.DotNet;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class DynamicsCrmTests
    {
        /// <summary>
        /// The script flag passed to Set marks the value as a script rather than a plain typed
        /// value.
        /// </summary>
        private static TypeOrScriptValue Value(object value, bool script = false)
        {
            var result = new TypeOrScriptValue();
            result.Set(value, script);
            return result;
        }

        /// <summary>
        /// Value stays null for attributes that are only requested, as in queries and picklist
        /// reads.
        /// </summary>
        private static CrmAttributeInfo Attribute(string name, string type, TypeOrScriptValue value = null) => new CrmAttributeInfo { Name = name, CrmType = type, Value = value };

        private static async Task<List<Dictionary<string, string>>> Run(string url, CrmOperation operation, string entity, IEnumerable<CrmAttributeInfo> attributes,
            IEnumerable<CrmConditionExpression> conditions = null, string password = "pw")
        {
            // The attribute list is named OparationAttributes on the config class.
            var config = new CrmTaskConfig { Operation = operation, EntityName = entity };
            config.OparationAttributes.AddRange(attributes);
            config.OperationConditions.AddRange(conditions ?? Enumerable.Empty<CrmConditionExpression>());
            var writer = new StringWriter();
            XmlSerializerFactory<CrmTaskConfig>.Serialize(writer, config);
            // The connection settings carry empty credentials; the user and password passed to the
            // run are the ones the server checks, with pw as the default.
            var configuration = new Dictionary<string, string> { { "organizationName", "ElbeRix" }, { "url", url }, { "userName", "" }, { "password", "" }, { "domain", "" } };
            var result = (TableTrinket)await ConnectorRun.Run(new CrmConnector(), XElement.Parse(writer.ToString()),
                new Dictionary<string, Trinket> { { "company", StringTrinket.Create("Fabrikam") } }, configuration, "crmadmin", password);
            // Each record becomes a dictionary from column name to the string form of its value,
            // so assertions compare plain strings.
            return (await result.ToRecords()).Select(r => r.ToDictionary(p => p.Key, p => p.Value.ToString())).ToList();
        }

        [Fact]
        public async Task CreatesFetchesAndDeletesAnAccount()
        {
            // A free port per test keeps servers of different tests apart.
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/mscrmservices/2007/";
            using (CrmSoapService.CrmSoapService.Start(url, "ElbeRix", "crmadmin", "pw"))
            {
                var created = await Run(url, CrmOperation.Create, "account", new[]
                {
                    Attribute("name", "String", Value("{company}", true)), Attribute("numberofemployees", "Integer", Value(42)), Attribute("industrycode", "Picklist", Value(3)),
                });
                // A create returns a single row whose Result column holds the new record's id.
                var id = Guid.Parse(Assert.Single(created)["Result"]);
                // A second account with another name gives the name filter something to exclude,
                // so the query below must still return exactly one row.
                await Run(url, CrmOperation.Create, "account", new[] { Attribute("name", "String", Value("Contoso")) });

                var byName = new CrmConditionExpression { AttributeName = "name", ConditionOperator = ConditionOperator.Equal, CurrentValue = Value("{company}", true), NextConditionOperator = LogicalOperator.And };
                // The primary key is requested without a value, so the query returns it as a
                // column.
                var fetched = Assert.Single(await Run(url, CrmOperation.Query, "account", new[] { Attribute("accountid", "PrimaryKey"), Attribute("numberofemployees", "Integer") }, new[] { byName }));
                Assert.Equal(id, Guid.Parse(fetched["accountid"]));
                Assert.Equal("42", fetched["numberofemployees"]);

                var options = await Run(url, CrmOperation.PickList, "account", new[] { Attribute("industrycode", "Picklist") });
                // A picklist read returns one row per option, with the option value in
                // industrycode_id and its label in industrycode.
                Assert.Equal("Consulting", options.Single(o => o["industrycode_id"] == "3")["industrycode"]);

                await Run(url, CrmOperation.Delete, "account", new[] { Attribute("accountid", "PrimaryKey", Value(id.ToString())) });
                // After the delete the same filter returns no rows.
                Assert.Empty(await Run(url, CrmOperation.Query, "account", new[] { Attribute("name", "String") }, new[] { byName }));

                // The metadata is read through the executor directly, with the same organization,
                // URL and credentials as the runs.
                var metadata = new CrmExecutor(new CrmConnectionParameters("ElbeRix", url, "crmadmin", "pw", "")).GetServiceEntityMetadata();
                var account = metadata.CrmMetadata.OfType<EntityMetadata>().Single(e => e.LogicalName == "account");
                Assert.Equal(AttributeType.Picklist, account.Attributes.Single(a => a.LogicalName == "industrycode").AttributeType.Value);

                // ThrowsAsync demands the exact Exception type, not a subclass; deleting the same
                // id a second time fails on the server.
                var error = await Assert.ThrowsAsync<Exception>(() => Run(url, CrmOperation.Delete, "account", new[] { Attribute("accountid", "PrimaryKey", Value(id.ToString())) }));
                Assert.Contains("Does Not Exist", error.Message);
            }
        }

        [Fact]
        public void CredentialsAreTestedAgainstTheServer()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/mscrmservices/2007/";
            using (CrmSoapService.CrmSoapService.Start(url, "ElbeRix", "crmadmin", "pw"))
            {
                var connector = new CrmConnector();
                connector.Initialize(new Dictionary<string, string> { { "organizationName", "ElbeRix" }, { "url", url }, { "userName", "" }, { "password", "" }, { "domain", "" } }, null, "test", null);
                // A wrong password gives false rather than an exception.
                Assert.True(connector.TestCredentials("crmadmin", "pw"));
                Assert.False(connector.TestCredentials("crmadmin", "wrong"));
            }
        }

        [Fact]
        public void CheckingAnAttributeInTheQueryEditorRaisesAcceptableChanged()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/mscrmservices/2007/";
            using (CrmSoapService.CrmSoapService.Start(url, "ElbeRix", "crmadmin", "pw"))
            using (var control = new CrmOperationQueryControl())
            {
                // CrmCurrent.Metadata is shared static state; it must be loaded from this server
                // before Bind so the control can list the account attributes.
                CrmCurrent.Metadata.ReLoad(new CrmConnectionParameters("ElbeRix", url, "crmadmin", "pw", ""));
                var raised = 0;
                control.AcceptableChanged += (sender, e) => raised++;
                control.Bind(new CrmTaskConfig { Operation = CrmOperation.Query, EntityName = "account" });

                ((CheckedListBox)control.Controls["attributeCheckedListBox"]).SetItemChecked(0, true);
                Assert.Equal(1, raised);
            }
        }

        [Fact]
        public void AFilterRowKeepsItsSavedConditionAndTakesThePickedOperator()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/mscrmservices/2007/";
            using (CrmSoapService.CrmSoapService.Start(url, "ElbeRix", "crmadmin", "pw"))
            using (var row = new CrmFilterConditionControl())
            {
                CrmCurrent.Metadata.ReLoad(new CrmConnectionParameters("ElbeRix", url, "crmadmin", "pw", ""));
                var saved = new CrmConditionExpression { AttributeName = "name", ConditionOperator = ConditionOperator.Like, CurrentValue = Value("Contoso%"), NextConditionOperator = LogicalOperator.Or };
                // Binding restores the saved operator and value into the row's
                // ConditionExpression.
                row.Bind("account", saved);
                Assert.Equal(ConditionOperator.Like, row.ConditionExpression.ConditionOperator);
                Assert.Equal("Contoso%", row.ConditionExpression.CurrentValue?.GetObjectValue());

                ((ComboBox)row.Controls["operatorComboBox"]).SelectedItem = ConditionOperator.Null;
                Assert.Equal(ConditionOperator.Null, row.ConditionExpression.ConditionOperator);
                Assert.False(row.Controls["valueControl"].Enabled);
            }
        }
    }
}
