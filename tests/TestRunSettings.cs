using Xunit;

// Mono crashes now and then when several test classes load types at once; the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
