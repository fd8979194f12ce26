/*
 * Holds a menu made of root items plus categories of items, and offers queries that flatten both
 * into one sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMenuConfiguration
    {
        public List<SharedMenuCategory> Categories { get; set; }
        public Guid Identifier { get; set; }
        public List<SharedMenuItem> RootItems { get; set; }
        /// <summary>
        /// Yields root items first, then each category's items in category order. A null RootItems,
        /// a null Categories or a category with null Items counts as empty.
        /// </summary>
        public IEnumerable<SharedMenuItem> AllItems() =>
            (RootItems ?? Enumerable.Empty<SharedMenuItem>()).Concat((Categories ?? Enumerable.Empty<SharedMenuCategory>()).SelectMany(c => c.Items ?? Enumerable.Empty<SharedMenuItem>()));

        public IEnumerable<SharedMenuItem> AllWorkflowItems() => AllItems().Where(i => i.WorkflowHeaderOrNull != null);

        /// <summary>
        /// Distinct removes repeats, so a workflow placed in two menu spots yields its Identity
        /// only once.
        /// </summary>
        public IEnumerable<Guid> AllWorkflowIdentities() => AllWorkflowItems().Select(i => i.WorkflowHeaderOrNull.Identity).Distinct();

        public SharedMultilanguageString Title { get; set; }
    }
}
