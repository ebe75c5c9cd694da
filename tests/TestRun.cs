// Under Mono the test host now and then dies with a SIGSEGV while test classes start side by side;
// one class at a time it does not (130 runs).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
