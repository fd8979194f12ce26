using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// The system variables every run of a workflow can read, under the names and shapes the Studio's analysis declares
    /// (userId, deviceId, encodings, clientType(s), clientSize(s), systemUsers, openIdLogin, user, environment, roles,
    /// users), with the supplier's values.
    /// </summary>
    public static class CommonTrinkets
    {
        private static readonly string[] RoleColumns = { "roletree", "name", "path", "parentPath", "isMember" };

        private static readonly string[] UserColumns = { "userId", "name", "email", "isActive" };

        public static ITrinketSpace Create(IEnvironmentInformationSupplier supplier)
        {
            var openId = supplier.OpenIdAuthenticationInfo.Otherwise(new SharedOpenIdAuthenticationInfo());
            var trinkets = new TrinketDictionary
            {
                { "userId", StringTrinket.Create(supplier.Login) },
                { "deviceId", StringTrinket.Create(supplier.DeviceId) },
                // The code pages the connectors take (File System: "Code page").
                { "encodings", Record(new[] { "UTF8", "UTF16", "Windows1252", "ASCII" }, new Trinket[] { NumericTrinket.Create(65001), NumericTrinket.Create(1200), NumericTrinket.Create(1252), NumericTrinket.Create(20127) }) },
                { "clientType", StringTrinket.Create(RuntimeSession.ToWorkflowClientType(supplier.ClientType).ToString()) },
                { "clientTypes", NameRecord(supplier.ClientTypes.Select(RuntimeSession.ToWorkflowClientType).Distinct().OrderBy(t => t).Select(t => t.ToString())) },
                { "clientSize", StringTrinket.Create(RuntimeSession.ToWorkflowClientSize(supplier.ClientSize).ToString()) },
                { "clientSizes", NameRecord(supplier.ClientSizes.Select(RuntimeSession.ToWorkflowClientSize).Distinct().OrderBy(s => s).Select(s => s.ToString())) },
                { "systemUsers", SystemUsers(supplier.SystemUsers) },
                { "openIdLogin", Record(new[] { "AccessToken", "IdentityToken" }, new Trinket[] { StringTrinket.Create(openId.AccessToken), StringTrinket.Create(openId.IdentityToken) }) },
                { "roles", Roles(supplier.RoleTrees, supplier.UserRoles) },
                { "users", Table(UserColumns, supplier.PublicUserInformation.Select(u => new Trinket[] { StringTrinket.Create(u.UserId), StringTrinket.Create(u.Name), StringTrinket.Create(u.Email), BooleanTrinket.Get(u.Active) })) }
            };

            // As in the Studio, "user" and "environment" are there only when a property of their scope exists.
            var userProperties = Properties(supplier.CustomProperties, SharedCustomPropertyScope.User).ToList();
            if (userProperties.Any())
            {
                trinkets.Write("user", Record(userProperties.Select(p => p.Name), userProperties.Select(p => PropertyValue(p, supplier.CustomUserProperties.FirstOrDefault(u => u.Name == p.Name)?.Value ?? p.Value))));
            }

            var environmentProperties = Properties(supplier.CustomProperties, SharedCustomPropertyScope.Environment).ToList();
            if (environmentProperties.Any())
            {
                trinkets.Write("environment", Record(environmentProperties.Select(p => p.Name), environmentProperties.Select(p => PropertyValue(p, p.Value))));
            }

            return trinkets;
        }

        private static RecordTrinket Record(IEnumerable<string> keys, IEnumerable<Trinket> values)
        {
            return new RecordTrinket(keys, values);
        }

        /// <summary>A record whose fields hold their own names, so clientType can be compared with clientTypes.Web.</summary>
        private static RecordTrinket NameRecord(IEnumerable<string> names)
        {
            var list = names.ToList();
            return Record(list, list.Select(StringTrinket.Create));
        }

        private static TableTrinket Table(string[] columns, IEnumerable<IEnumerable<Trinket>> rows)
        {
            return new TableTrinket(new MemoryTableTrinketDataProvider(columns, rows.ToList()), columns);
        }

        /// <summary>The user of each system, keyed like the Studio keys the systems (sorted, normalized, made unique).</summary>
        private static RecordTrinket SystemUsers(IEnumerable<SharedSystemUser> systemUsers)
        {
            var sorted = systemUsers.OrderBy(u => u.System, StringComparer.InvariantCulture).ToList();
            return Record(sorted.Select(u => WorkflowVariable.NormalizeName(u.System)).MakeUnique(), sorted.Select(u => StringTrinket.Create(u.User)));
        }

        /// <summary>Every role of every tree with the path of its parent; isMember when the user holds the role.</summary>
        private static TableTrinket Roles(IEnumerable<SharedRoleTree> roleTrees, IEnumerable<string> userRoles)
        {
            var held = new HashSet<string>(userRoles.Where(r => r != null), StringComparer.OrdinalIgnoreCase);
            var rows = new List<IEnumerable<Trinket>>();
            foreach (var tree in roleTrees)
            {
                AddRoles(rows, tree.Name, null, tree.Roles, held);
            }
            return Table(RoleColumns, rows);
        }

        private static void AddRoles(List<IEnumerable<Trinket>> rows, string roleTree, string parentPath, IEnumerable<SharedRole> roles, HashSet<string> held)
        {
            foreach (var role in roles ?? Enumerable.Empty<SharedRole>())
            {
                rows.Add(new Trinket[] { StringTrinket.Create(roleTree), StringTrinket.Create(role.DisplayName), StringTrinket.Create(role.Path), StringTrinket.Create(parentPath), BooleanTrinket.Get(role.Path != null && held.Contains(role.Path)) });
                AddRoles(rows, roleTree, role.Path, role.Children, held);
            }
        }

        private static IEnumerable<SharedCustomProperty> Properties(IEnumerable<SharedCustomProperty> properties, SharedCustomPropertyScope scope)
        {
            return properties.Where(p => p.Scope == scope && WorkflowVariable.IsValidVariableName(p.Name, false));
        }

        /// <summary>A text property's value as it is; a table property's value has a row a line, its cells split like its columns.</summary>
        private static Trinket PropertyValue(SharedCustomProperty property, string value)
        {
            if (property.Type != SharedCustomPropertyType.Table)
            {
                return StringTrinket.Create(value);
            }

            var columns = property.ColumnArray();
            var rows = (value ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(',', ';').Select(c => c.Trim()).Concat(Enumerable.Repeat(string.Empty, columns.Length)).Take(columns.Length).Select(c => (Trinket)StringTrinket.Create(c)));
            return Table(columns, rows);
        }
    }
}
