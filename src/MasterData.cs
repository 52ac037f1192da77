/*
 * Each property returns its cached table, or loads it with Load on first access and keeps it in a
 * static field, so all callers share one instance per table from then on.
 */
using System.IO;
using LitJson;

/// <summary>
/// The master tables, read from JSON files in Resources/MasterData beside the game's assembly
/// when first used.
/// </summary>
public static class MasterData
{
	private static MasterMessage message;
	private static MasterItemCost itemCost;
	private static MasterBoostMonster boostMonster;
	private static MasterAlly ally;
	private static MasterScore score;

	public static MasterMessage Message
	{
		// If Load throws, for example on a missing file, the field stays null and the next access
		// tries again.
		get { return message ?? (message = Load<MasterMessage>("Message")); }
	}

	public static MasterItemCost ItemCost
	{
		get { return itemCost ?? (itemCost = Load<MasterItemCost>("ItemCost")); }
	}

	public static MasterBoostMonster BoostMonster
	{
		get { return boostMonster ?? (boostMonster = Load<MasterBoostMonster>("BoostMonster")); }
	}

	public static MasterAlly Ally
	{
		get { return ally ?? (ally = Load<MasterAlly>("Ally")); }
	}

	public static MasterScore Score
	{
		get { return score ?? (score = Load<MasterScore>("Score")); }
	}

	/// <summary>
	/// Reads Resources/MasterData/name.json into T.
	/// </summary>
	public static T Load<T>(string name)
	{
		string folder = Path.GetDirectoryName(typeof(MasterData).Assembly.Location);
		// For name "Score" this gives folder/Resources/MasterData/Score.json.
		string path = Path.Combine(Path.Combine(Path.Combine(folder, "Resources"), "MasterData"), name + ".json");
		return JsonMapper.ToObject<T>(File.ReadAllText(path));
	}
}
