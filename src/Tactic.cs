using System.Collections.Generic;

/// <summary>
/// The player's tactics on the server.
/// </summary>
public static class Tactic
{
	/// <summary>
	/// Raises the tactic a level; the server takes its gold price.
	/// </summary>
	public static void TacticLevelUp(TacticsObjectData.TacticsType tacticsType, JSON.CallbackJSON callBack)
	{
		List<Dictionary<string, object>> entities = new List<Dictionary<string, object>>();
		entities.Add(Util.CreateEntityReq("user", -1, new object[] { "id", "wealth", "tactics" }, null));

		Dictionary<string, object> packet = new Dictionary<string, object>();
		packet.Add("tacticsType", tacticsType.ToString());
		packet.Add("entities", entities);

		JSON.post(Config.URL_TACTIC_LEVELUP, packet, callBack, handleServerErrorLocally : true);
	}
}
