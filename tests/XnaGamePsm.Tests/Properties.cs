using Xunit;

// One game runs the tests: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
