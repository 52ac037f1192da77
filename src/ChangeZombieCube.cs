using UnityEngine;

/// <summary>
/// Turns the cube it is added to into a zombie cube of the given colour, then removes itself.
/// </summary>
public class ChangeZombieCube : MonoBehaviour
{
	public CubeColor color = CubeColor.ZombieGray;

	void Start()
	{
		CubeNormal cube = GetComponent<CubeNormal>();
		if (cube != null && color.IsZombie())
		{
			cube.SetSprite(color, cube.level);
		}
		Destroy(this);
	}
}
