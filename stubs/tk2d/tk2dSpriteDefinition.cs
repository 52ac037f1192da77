// Stand-in for 2D Toolkit's tk2dSpriteDefinition: a sprite's name in its collection.
public class tk2dSpriteDefinition
{
	public string name;
}
