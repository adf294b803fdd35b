// The game keeps static state (singletons, PlayerPrefs, the engine loop): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
