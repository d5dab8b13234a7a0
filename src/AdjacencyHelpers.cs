/// <summary>
/// Maps each direction to its opposite; West gives East, while East and any value not listed fall
/// through default to West.
/// </summary>
public static class AdjacencyHelpers
{
	public static Adjacency Opposite(this Adjacency inAdjacency)
	{
		switch (inAdjacency)
		{
			case Adjacency.East:
			default:
				return Adjacency.West;
			case Adjacency.West:
				return Adjacency.East;
			case Adjacency.Northeast:
				return Adjacency.Southwest;
			case Adjacency.Northwest:
				return Adjacency.Southeast;
			case Adjacency.Southeast:
				return Adjacency.Northwest;
			case Adjacency.Southwest:
				return Adjacency.Northeast;
		}
	}
}
