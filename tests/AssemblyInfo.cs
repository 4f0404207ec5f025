// The engine stand-in is one global player loop: tests run one after the other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
