// Stand-in for 2D Toolkit's tk2dBaseSprite: sprite id, colour and scale of a sprite; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] protected int _spriteId = 0;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;

	public tk2dSpriteCollectionData Collection
	{
		get { return tk2dSpriteCollectionData.Shared; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			if (Collection.IsValidSpriteId(value))
				_spriteId = value;
			else
				Debug.LogError("tk2dBaseSprite: no sprite with id " + value);
		}
	}

	public tk2dSpriteDefinition CurrentSprite
	{
		get { return Collection.IsValidSpriteId(_spriteId) ? Collection.spriteDefinitions[_spriteId] : null; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool SetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName))
		{
			Debug.LogError("tk2dBaseSprite: empty sprite name");
			return false;
		}
		// Any non-empty name succeeds here, since the shared collection gives an unknown name a
		// new id; 2D Toolkit logs an error and returns false.
		_spriteId = Collection.GetSpriteIdByName(spriteName);
		return true;
	}
}
