/*
 * Holds the settings for a dependency update. It records which kinds of dependency to update,
 * whether to publish the workflows and the commit comment to use. ExcludedServerObjects can be
 * assigned only from inside the assembly.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Dependency
{
    public class DependencyUpdateOptions
    {
        public bool UpdateTransitiveDependencies { get; set; }

        public bool UpdateIncludedWorkflows { get; set; }

        public bool UpdateLinkedWorkflows { get; set; }

        public bool UpdateSuitcaseItems { get; set; }

        public bool PublishWorkflows { get; set; }

        public string CommitComment { get; set; }

        public IEnumerable<System.Guid> ExcludedServerObjects { get; internal set; }
    }
}
