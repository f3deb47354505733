using Xunit;

// The engine and the game keep static state: their tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("Game")]
public class GameCollection
{
}
