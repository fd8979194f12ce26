/*
 * Wraps a SharePoint client role definition and exposes its description, visibility, id, name,
 * order and role type read-only, forwarding each getter to the wrapped object. RoleTypeKind is
 * converted to SPRoleType on each read. GetImplementation returns the client role definition.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public class SPRoleDefinition : IProvidesImplementation<MSSPClient.RoleDefinition>
    {
        private readonly MSSPClient.RoleDefinition roleDefinition;

        public SPRoleDefinition(MSSPClient.RoleDefinition roleDefinition)
        {
            this.roleDefinition = roleDefinition;
        }

        public string Description
        {
            get { return this.roleDefinition.Description; }
        }

        public bool Hidden
        {
            get { return this.roleDefinition.Hidden; }
        }

        public int Id
        {
            get { return this.roleDefinition.Id; }
        }

        public string Name
        {
            get { return this.roleDefinition.Name; }
        }

        /// <summary>
        /// The client's ordering number, passed through without change.
        /// </summary>
        public int Order
        {
            get { return this.roleDefinition.Order; }
        }

        /// <summary>
        /// Converted by ToSPRoleType every time it is read.
        /// </summary>
        public SPRoleType RoleTypeKind
        {
            get { return this.roleDefinition.RoleTypeKind.ToSPRoleType(); }
        }

        public MSSPClient.RoleDefinition GetImplementation()
        {
            return this.roleDefinition;
        }
    }
}
