// Stand-in for 2D Toolkit's tk2dSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
