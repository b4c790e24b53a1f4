/*
 * Collection screen: on show and refresh it sets the new marker from User.myInfo.isCompleteCollect
 * and passes the call on to the scroll window. ShowStatusPopup opens a status popup for the
 * selected entry, or plays the fail sound when nothing is selected.
 */
using UnityEngine;

public class CollectUI : UI_Singleton<CollectUI>
{
    public CollectUnitScrollWindow collectUnitScrollWindow;
    public GameObject newIcon;
    
    public override void ShowUI(params object[] param)
    {
        base.ShowUI(param);

        newIcon.SetActive(User.myInfo.isCompleteCollect());
        collectUnitScrollWindow.ShowUI();
    }

    public override void HideUI()
    {
        // The child window is hidden before the base hide runs, which is the reverse of the order
        // used in ShowUI.
        collectUnitScrollWindow.HideUI();
        base.HideUI();
    }

    public override void Refresh()
    {
        base.Refresh();

        newIcon.SetActive(User.myInfo.isCompleteCollect());
        collectUnitScrollWindow.Refresh();
    }

    public void ShowStatusPopup()
    {
        if(collectUnitScrollWindow.mainSelectItem != null)
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString());

            if (collectUnitScrollWindow.mainSelectItem is UnitData)
            {
                // A UnitData selection is wrapped in a fresh Unit raised to max level, so the
                // popup shows its maximum stats; any other selection is passed as it is.
                Unit unit = new Unit(((UnitData)collectUnitScrollWindow.mainSelectItem).unitID);
                unit.SetMaxLevel();

                EarthKeeperPopupUI.ShowStatusPopup(unit, null, transform, Vector3.zero);
            }
            else
            {
                EarthKeeperPopupUI.ShowStatusPopup(collectUnitScrollWindow.mainSelectItem, null, transform, Vector3.zero);
            }
        }
        else
        {
            SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_fail.ToString());
        }
        
    }


}
