// The player: the host's part that starts the engine stand-in, loads the game's first scene and runs frames.
public static class Player
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
