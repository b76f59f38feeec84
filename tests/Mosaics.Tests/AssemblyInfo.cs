// The tests share the game's statics: they run one after another.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
