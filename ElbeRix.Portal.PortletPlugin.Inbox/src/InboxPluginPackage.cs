/*
 * Tells the host about the Inbox plugin and writes its database rows on install. Install adds one
 * Plugin row, then two onInboxRefreshed Command rows that find that plugin's Id by its code. All
 * other members return an empty result or do nothing.
 */
using Autofac;
using ElbeRix.Portal.Interfaces;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.Inbox
{
    public class InboxPluginPackage : IPluginPackage
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        /// <summary>
        /// The Install SQL repeats this value as a literal, and the Command lookups match on it.
        /// </summary>
        private const string PluginCode = "Inbox";

        public InboxPluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public string Code => PluginCode;

        /// <summary>
        /// Only a private setter exists and nothing in this class assigns it, so it stays null.
        /// </summary>
        public string Description { get; private set; }

        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }

        public IReadOnlyDictionary<string, string> SetNewObjectIdsForPortletProperties(int portletId)
        {
            return new Dictionary<string, string>();
        }

        public void SetNewQueryIdsForPortletProperties(int portletId, IReadOnlyDictionary<Guid, Guid> mappings)
        {
        }

        public IList<IError> Install()
        {
            // The Plugin row must come first, because each Command insert below looks up its Id
            // with a subquery on Code = 'Inbox'.
            this.executeRawSqlService.Execute(@"INSERT INTO  [Plugin] ([Code], [Description], [State], [Type]) VALUES ('Inbox', 'Inbox', 0, 0)", false);
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onInboxRefreshed',0, (SELECT Id from Plugin where Code = 'Inbox'))", false);
            // Adds the same command code again with CommandType 1, so the plugin ends up with two
            // rows for onInboxRefreshed.
            this.executeRawSqlService.Execute(@"INSERT INTO [Command] ([Code], [CommandType], [PluginId]) VALUES ('onInboxRefreshed',1, (SELECT Id from Plugin where Code = 'Inbox'))", false);
            // Returns null, not an empty list, when no errors are reported.
            return null;
        }

        public void SetNewWorkflowIds(int portletId, IReadOnlyDictionary<Guid, Workflow> mappings)
        {
        }

        public IReadOnlyDictionary<Guid, Workflow> GetAssociatedWorkflows(int id)
        {
            return new Dictionary<Guid, Workflow>();
        }

        public IReadOnlyList<string> GetAssociatedListOfValues(int id)
        {
            return new List<string>();
        }

        public void SetNewPortletIds(int portletId, Dictionary<int, int> portletIdsDictionary)
        {
        }

        public string GetEmptyConfigurationObject()
        {
            return string.Empty;
        }

        public void ValidateModel(int id)
        {
        }
    }
}
