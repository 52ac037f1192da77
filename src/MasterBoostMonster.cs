/// <summary>
/// The boost monsters: what each does in a stage, what waking it costs and how long it sleeps
/// after use.
/// </summary>
public class MasterBoostMonster
{
	public Detail[] details;

	/// <summary>
	/// How often a monster can be used once awake.
	/// </summary>
	public enum EffectType
	{
		OnceInStage = 0,
		OnceInWave = 1,
	}

	public class Detail
	{
		public string id;
		public string nameMessageId;
		public string descriptionMessageId;
		public string iconName;
		public int cost;
		public Currency currency;
		public EffectType effectType;
		/// <summary>
		/// Strength of the effect, e.g. the score rate or the coins per enemy.
		/// </summary>
		public int variation;
		public int recoveryMinutes;

		public string GetName()
		{
			return MasterData.Message.Find(nameMessageId);
		}

		public string GetDescription()
		{
			return MasterData.Message.Find(descriptionMessageId);
		}
	}

	/// <summary>
	/// Returns null when no monster has this id.
	/// </summary>
	public Detail Find(string id)
	{
		return System.Array.Find(details, (Detail detail) => detail.id == id);
	}
}
