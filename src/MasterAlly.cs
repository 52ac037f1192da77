using System.Collections.Generic;

/// <summary>
/// The allies sent along the battle field, one for each cube colour.
/// </summary>
public class MasterAlly
{
	public List<Detail> details;

	public class Detail
	{
		/// <summary>
		/// Name of the FieldCharacterColor.
		/// </summary>
		public string color;
		public int health;
		public int attack;
		public float attackInterval;
		public float moveValue;
		public string spriteNameWalk;
		public string spriteNameAttack;
		public string spriteNameDie;
		public string spriteNameWin;
	}

	/// <summary>
	/// Returns null when the colour has no ally.
	/// </summary>
	public Detail Find(FieldCharacterColor color)
	{
		string name = color.ToString();
		return details.Find((Detail detail) => detail.color == name);
	}
}
