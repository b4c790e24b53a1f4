/// <summary>
/// Server address and request paths. BASE_URL is set at start (Manager4Game.SetServerURL).
/// </summary>
public static class Config
{
	public static string BASE_URL = "http://127.0.0.1";

	public const string URL_LOGIN = "/user/login";
	public const string URL_ENTITY = "/entity";
	public const string URL_USER_BIRTHDAY = "/user/birthday";

	public const string URL_SLOT_CHANGE = "/slot/change";
	public const string URL_PVP_SLOT_CHANGE = "/pvp/slot/change";

	public const string URL_PRODUCT_BUY = "/product/buy";
	public const string URL_PVPPRODUCT_BUY = "/pvp/product/buy";
	public const string URL_PRODUCT_DELIVERY = "/product/delivery";
	public const string URL_PRODUCT_COUPON = "/product/coupon";

	public const string URL_MISSION_ACCEPT = "/mission/accept";

	public const string URL_MESSAGE_ACCEPT = "/message/accept";
	public const string URL_MESSAGE_ACCEPT_CHIP = "/message/accept/chip";
	public const string URL_MESSAGE_ACCEPT_RUNECHIP = "/message/accept/runechip";
	public const string URL_MESSAGE_ACCEPT_ALL = "/message/accept/all";
	public const string URL_MESSAGE_FRIEND = "/message/friend";

	public const string URL_FRIEND_SUGGEST = "/friend/suggest";
	public const string URL_FRIEND_SOCIAL = "/friend/social";
	public const string URL_FRIEND_FIND = "/friend/find";

	public const string URL_PVP_ENEMY = "/pvp/enemy";

	public const string URL_RUNE_DRAW = "/rune/draw";
	public const string URL_TACTIC_LEVELUP = "/tactic/levelup";
}
