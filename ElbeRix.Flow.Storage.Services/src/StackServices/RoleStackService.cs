/*
 * Reads and saves role-to-node assignments by role path through the role service.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Models;
using ElbeRix.Flow.Storage.Services.Requests;
using ElbeRix.Flow.Storage.Services.Services;
using NServiceKit.ServiceInterface;

namespace ElbeRix.Flow.Storage.Services.StackServices
{
    public class RoleStackService : Service
    {
        private readonly IRoleService roleService;

        public RoleStackService(IRoleService roleService)
        {
            if (roleService == null)
            {
                throw new ArgumentNullException("roleService");
            }
            
            this.roleService = roleService;
        }

        public List<RoleResponse> Post(RoleRequest request)
        {
            // Role paths arrive with dashes in place of slashes, for example "a-b" becomes "a/b";
            // every dash is replaced.
            string rolePath = request.RolePath.Replace('-', '/');

            return this.roleService.GetRoles(rolePath);
        }

        public void Post(RoleUpdateRequest request)
        {
            // SaveRole receives RolePath as sent, without the dash replacement.
            this.roleService.SaveRole(request.RolePath, request.NodeIds);
        }
        
    }
}
