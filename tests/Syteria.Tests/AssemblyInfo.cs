using Xunit;

// The configuration (server address) and the token are process-wide: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
