/// <summary>
/// The kinds of assets that AssetLoader loads; each is a folder under Resources.
/// </summary>
public enum AssetType
{
	UI,
}
