/*
 * A node of a role tree; SharedRoleTree matches Path ignoring case and treats null Children as no
 * children.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedRole
    {
        public List<SharedRole> Children { get; set; }
        public string DisplayName { get; set; }
        public string Path { get; set; }
    }
}
