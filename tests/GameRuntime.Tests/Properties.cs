using Xunit;

// The games share one window and static state: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
