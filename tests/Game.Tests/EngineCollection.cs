// The engine is static: tests that drive it run one at a time.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Engine")]
public class EngineCollection
{
}
