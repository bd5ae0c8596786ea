using Xunit;

// The engine stand-in and the game keep static singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
