// Several tests start local servers and share files beside the connector assemblies: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
