using UnityEngine;

/// <summary>
/// The EFC screen: the round to play next, or that the last one is cleared.
/// </summary>
public class EFCUI : MonoBehaviour
{
	public UILabel roundLabel;

	public void Refresh()
	{
		UserStage stage = User.myInfo.stage;
		roundLabel.text = stage.isMaxRound ? LangPack.Get("Efc_max_round") : string.Format("{1} : {0}", stage.efcRound + 1, LangPack.Get("Player_ClearRound").ToUpper());
	}
}
