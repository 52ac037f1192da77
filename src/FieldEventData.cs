/// <summary>
/// The data of deployments to the battle field, made from removed cubes.
/// </summary>
public class FieldEventData
{
	/// <summary>
	/// An ally sent out by a removed cube of color, at the cube's board cell.
	/// </summary>
	public class DeployAlly
	{
		public CubeColor color;
		public int score;
		public CubePosition cubePosition;

		public DeployAlly(CubeColor color, int score, CubePosition cubePosition)
		{
			this.color = color;
			this.score = score;
			this.cubePosition = cubePosition;
		}
	}

	/// <summary>
	/// An enemy sent out by a removed zombie cube of color, at the cube's board cell.
	/// </summary>
	public class DeployEnemy
	{
		public CubeColor color;
		public CubePosition cubePosition;

		public DeployEnemy(CubeColor color, CubePosition cubePosition)
		{
			this.color = color;
			this.cubePosition = cubePosition;
		}
	}
}
