// Builds a level's floor, walls and pieces from a plain-text map (host/maps); the part of a level scene that varies.
public static class LevelBuilder
{
	public static void Build(string mapFile)
	{
	}
}
