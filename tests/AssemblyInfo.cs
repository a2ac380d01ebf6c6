using Xunit;

// The library keeps one static connection and Windows Forms runs on one thread: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
