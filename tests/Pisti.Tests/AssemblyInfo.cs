using Xunit;

// The engine stand-in keeps the scene in static state: tests run one at a time, each after UnityEngine.Host.Reset().
[assembly: CollectionBehavior(DisableTestParallelization = true)]
