/*
 * A popup whose setup keeps only the popup type and ignores the texts, icon and actions passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class EFCRewardPopup : EarthKeeperPopupUI
{
    public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", System.Action okAction = null, System.Action cancelAction = null)
    {
        m_popupType = popupType;
    }
}
