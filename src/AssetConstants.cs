/// <summary>
/// Folders under Resources that prefab and sprite paths start from.
/// </summary>
public static class AssetConstants
{
	public const string PrefabDirectory = "Prefabs/";
	public const string SpritesDirectory = "Sprites/";
}
