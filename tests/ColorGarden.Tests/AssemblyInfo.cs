using Xunit;

// The tests share the engine's static state (frame loop, objects, PlayerPrefs path).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
