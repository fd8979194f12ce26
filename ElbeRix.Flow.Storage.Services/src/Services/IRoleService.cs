/*
 * Contract for reading roles by role path and saving a role path together with a list of role ids.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Models;

namespace ElbeRix.Flow.Storage.Services.Services
{
    public interface IRoleService
    {
        List<RoleResponse> GetRoles(
            String rolePath);

        void SaveRole(
            String rolePath,
            List<Int32> roleIds);
    }
}
