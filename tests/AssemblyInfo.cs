using Xunit;

// The core keeps shared static state (the default roots searcher, SAManager.Instance): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
