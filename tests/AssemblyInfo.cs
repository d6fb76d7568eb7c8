// The engine stand-in and the in-process server keep global state, as the engine and the game do:
// the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
