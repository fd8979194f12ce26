/*
 * Wraps a SharePoint client principal and exposes its identity, type and client object state
 * read-only, each forwarding on every read. PrincipalType is converted to SPPrincipalType on each
 * access. GetImplementation returns the wrapped principal.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public class SPPrincipal : IProvidesImplementation<MSSPClient.Principal>
    {
        private readonly MSSPClient.Principal principal;

        public int Id { get { return this.principal.Id; } }
        public bool IsHiddenInUI { get { return this.principal.IsHiddenInUI; } }
        public string LoginName { get { return this.principal.LoginName; } }
        /// <summary>
        /// Converted by ToSPPrincipal each time it is read.
        /// </summary>
        public SPPrincipalType PrincipalType { get { return this.principal.PrincipalType.ToSPPrincipal(); } }
        public string Title { get { return this.principal.Title; } }
        public object Tag { get { return this.principal.Tag; } }
        public string ObjectVersion { get { return this.principal.ObjectVersion; } }
        /// <summary>
        /// Passes the client's nullable value through unchanged, so callers must handle null as
        /// well as true and false. File, by contrast, tests "!= true", which counts null as a
        /// present object.
        /// </summary>
        public bool? ServerObjectIsNull { get { return this.principal.ServerObjectIsNull; } }

        public SPPrincipal(MSSPClient.Principal principal)
        {
            this.principal = principal;
        }

        public MSSPClient.Principal GetImplementation()
        {
            return this.principal;
        }
    }
}
