using Xunit;

// The example game runs the tests: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
