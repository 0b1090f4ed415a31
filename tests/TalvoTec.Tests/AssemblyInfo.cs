// The host tests each run the program in its own process against a stand-in; run one test class
// at a time so their waits hold on a small machine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
