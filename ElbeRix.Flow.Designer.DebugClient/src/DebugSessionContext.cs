/*
 * Supplies the engine's session context for debug runs. Formatter, type resolver, writer and user
 * roles are read live from the flow session on each access, while the language code and a user
 * identity built from the session login are fixed at construction. The time zone is the machine's
 * local one, SQLitePlatform is null, and reading WorkflowSupplier throws. Workflows therefore have
 * to come from the supplier passed to each execution context.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime.Data.SQLite.Platform;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Designer.DebugClient
{
    internal class DebugSessionContext : ISessionContext
    {
        public DebugSessionContext(IFlowSession session, string languageCode)
        {
            _session = session;
            LanguageCode = languageCode;
            UserIdentity = new UserIdentity(session.Login);
        }

        private readonly IFlowSession _session;

        public Formatter Formatter => _session.FlowClient.ClientContext.Formatter;

        public string LanguageCode { get; }

        public IUnpackingTypeResolver TypeResolver => _session.FlowClient.ClientContext.TypeResolver;

        public UserIdentity UserIdentity { get; }

        public IEnumerable<string> UserRoles => _session.AllUserRoles;

        public IWorkflowSupplier WorkflowSupplier => throw new NotImplementedException();

        public Writer Writer => _session.FlowClient.ClientContext.Writer;

        public TimeZoneInfo LocalTimeZone => TimeZoneInfo.Local;

        public ISQLitePlatform SQLitePlatform => null;
    }
}
