/// <summary>
/// The game's asset bundles.
/// </summary>
public class AssetManager
{
	/// <summary>
	/// The bundle an asset lives in. The stage background strips of map type N are in bundle
	/// 14 + N (MapManager casts that sum), so Texture_Stage0 is 14 and each map type the stage
	/// builder knows has its own slot, up to Texture_Stage400 = 414.
	/// </summary>
	public enum AssetBundleType
	{
		None = 0,
		Prefab = 1,
		Prefab_Stage = 2,
		Prefab_Tower = 3,
		Particle_ParticleSystem = 4,
		Texture = 5,
		Texture_Character = 6,
		// Stage textures shared by every map type (skies)
		Texture_Stage = 7,

		Texture_Stage0 = 14,
		Texture_Stage1 = 15,
		Texture_Stage2 = 16,
		Texture_Stage3 = 17,
		Texture_Stage4 = 18,
		Texture_Stage5 = 19,
		Texture_Stage6 = 20,
		Texture_Stage7 = 21,
		Texture_Stage8 = 22,
		Texture_Stage9 = 23,
		Texture_Stage10 = 24,
		Texture_Stage11 = 25,
		Texture_Stage12 = 26,
		Texture_Stage13 = 27,
		Texture_Stage14 = 28,
		Texture_Stage15 = 29,
		Texture_Stage16 = 30,
		Texture_Stage17 = 31,
		Texture_Stage18 = 32,
		Texture_Stage19 = 33,
		Texture_Stage20 = 34,
		Texture_Stage100 = 114,
		Texture_Stage101 = 115,
		Texture_Stage400 = 414,
	}
}
