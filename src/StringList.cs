/// <summary>Animation and animation event names shared by the battle objects.</summary>
public static class StringList
{
	/// <summary>
	/// These lower-case names are matched as exact, case-sensitive strings against the animation
	/// and event names in a Spine skeleton's data, so a skeleton must use this exact spelling to
	/// match.
	/// </summary>
	public const string IDLE = "idle";
	public const string WALK = "walk";
	public const string ATTACK = "attack";
	public const string HEAL = "heal";
	public const string APPEAR = "appear";
	public const string HIDE = "hide";
	public const string REVERSE = "reverse";
	public const string TRANSFORM = "transform";
	public const string PLAYERGUN = "player_gun";
	public const string THROW = "throw";
	public const string HIT = "hit";
	public const string SHOW = "show";
	public const string DAMAGE = "damage";
	public const string DIE = "die";
	public const string DEFENSE = "defense";
}
