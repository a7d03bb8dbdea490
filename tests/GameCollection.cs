using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TelvaBex.Tests
{
	/// <summary>
	/// The engine stand-in is static, so every game test runs in this one collection, one at a time.
	/// </summary>
	[CollectionDefinition("Game", DisableParallelization = true)]
	public class GameCollection
	{
	}
}
