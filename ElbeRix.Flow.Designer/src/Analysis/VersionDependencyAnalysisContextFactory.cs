using ElbeRix.Flow.Designer.Presenter.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Analysis
{
    /// <summary>
    /// Flags are fixed at construction. When IsMissing is true, the other two are always false and
    /// carry no meaning.
    /// </summary>
    public class VersionDependencyAnalysisContext
    {
        public VersionDependencyAnalysisContext(bool isMissing, bool isLatestVersion, bool isCommitted)
        {
            IsCommitted = isCommitted;
            IsMissing = isMissing;
            IsLatestVersion = isLatestVersion;
        }

        public bool IsMissing { get; }

        public bool IsLatestVersion { get; }

        public bool IsCommitted { get; }
    }

    public class VersionDependencyAnalysisContextFactory
    {
        private readonly IVersionInformationPresenter presenter;

        public VersionDependencyAnalysisContextFactory(IVersionInformationPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// Queries run one after another, not in parallel. An empty sequence yields an empty
        /// dictionary.
        /// </summary>
        public async Task<IDictionary<Guid, VersionDependencyAnalysisContext>> CreateVersionContexts(IEnumerable<Guid> versions)
        {
            var result = new Dictionary<Guid, VersionDependencyAnalysisContext>();

            foreach (var version in versions)
            {
                // Duplicate IDs in the input are checked once; the first result stands, so the
                // presenter is queried at most once per distinct version.
                if (result.ContainsKey(version))
                    continue;

                var isAvailable = await presenter.IsVersionAvailableAsync(version);

                // If the version is not available then we do not know if it is the
                // latest committed version, only that it is missing.
                if (!isAvailable)
                {
                    result[version] = new VersionDependencyAnalysisContext(isMissing: true, false, false);
                    continue;
                }

                // We have to get the latest version and the committed version to see if
                // the currently used version is the latest version or not.
                result[version] = new VersionDependencyAnalysisContext(
                    isMissing: false,
                    await presenter.IsLatestVersionAsync(version),
                    await presenter.IsCommittedVersionAsync(version));
            }

            return result;
        }
    }
}
