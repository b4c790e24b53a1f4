/*
 * Manages a global stack of popup windows built from prefabs named after PopupType values. Each
 * Show method loads a prefab through CreateUI, which places its panel one depth step above the
 * current top, then fills it through a SetPopupInfo overload and pushes it onto the shared static
 * list, whose last element is the front popup. SortFront moves a popup to the end and renumbers
 * the panels it passed over. Button handlers run the stored callback once, then HideUI plays the
 * position tween backwards, if there is one, before _hideUI unlinks the popup from the list and
 * destroys its GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EarthKeeperPopupUI : MonoBehaviour
{

    /// <summary>
    /// CreateUI builds the prefab path from the member name, e.g. ShopPopup loads
    /// UI/Popup/ShopPopup, so a member and its prefab must be renamed together. OutOfIndex is the
    /// type a popup reports before any SetPopupInfo call.
    /// </summary>
    public enum PopupType
    {
        YesNoPopup,
        StatusPopup,
        RecuInfoPopup,
        ShopPopup,
        FriendShipPopup,
        MissionListPopup,
        FriendListPopup,
        FriendInfoPopup,
        CreditPopup,
        MainNoticePopup,
        ServicePopup_RUS,
        ServicePopup_ENG,
        AttendancePopup,
        EFCInfoPopup,
        EFCRewardPopup,
        StarRewardPopup,
        ModeSelectPopup,
        FriendPVPInfoPopup,
        WebViewPopup,
        PVPRewardPopup,
        PVPClassPopup,
        PurchaseInfoPopup,
        AccountSelectPopup,
        PermissionPopup,
        PVPClassInfoPopup,
        PackageShopPopup,
        OutOfIndex
    }
    [SerializeField]
    public UIPanel popupPanel;
    [SerializeField]
    public UILabel titleLabel;
    [SerializeField]
    public UILabel descLabel;
    [SerializeField]
    public UILabel descCenterLabel;
    [SerializeField]
    public UISprite imgIcon;
    [SerializeField]
    public UILabel imgLabel;
    [SerializeField]
    public AlignTools imgAlign;
    [SerializeField]
    public TweenPosition movePosition;
    [SerializeField]
    public GameObject backBoard;
    /// <summary>
    /// Callbacks stored by SetPopupInfo; OnClickOK and OnClickCancel each run theirs at most once
    /// and then clear it.
    /// </summary>
    protected Action m_okAction;
    protected Action m_cancelAction;
    /// <summary>
    /// Depth and sortingOrder for a popup at the bottom of the stack; each level above adds 10, so
    /// with 200 the third popup sits at 220.
    /// </summary>
    protected int defaultDrawOrder = 200;

    /// <summary>
    /// Stays OutOfIndex until a SetPopupInfo overload runs, so GetPopupUI cannot find a popup by
    /// its real type before it is configured.
    /// </summary>
    protected PopupType m_popupType = PopupType.OutOfIndex;
    public PopupType popupType { get { return m_popupType; } }

    /// <summary>
    /// Shared by every popup instance: index 0 is the back popup, and the last element is the front
    /// one that HidePopup acts on.
    /// </summary>
    protected static List<EarthKeeperPopupUI> s_popupStack = new List<EarthKeeperPopupUI>();
    public static List<EarthKeeperPopupUI> popupStack { get { return s_popupStack; } }

    /// <summary>
    /// Scans from the front of the stack backwards, so when several popups share a type the
    /// front-most one is returned; null when none matches.
    /// </summary>
    public static EarthKeeperPopupUI GetPopupUI(PopupType popupType)
    {
        for (int i = popupStack.Count - 1; i >= 0; i--)
        {
            if (popupStack[i].popupType == popupType)
            {
                return popupStack[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Moves targetPopup to the front, whether or not it was already stacked. Example with three
    /// popups at default 200: stack A(200), B(210), C(220); SortFront(A) removes A, renumbers B to
    /// 200 and C to 210, gives A 220 and appends it, leaving B, C, A.
    /// </summary>
    public static void SortFront(EarthKeeperPopupUI targetPopup)
    {
        if (targetPopup == null)
        {
            return;
        }


        int targetIndex = popupStack.IndexOf(targetPopup);
        if (targetIndex != -1)
        {
            popupStack.RemoveAt(targetIndex);
            //순서 갱싱
            for (int i = targetIndex; i < popupStack.Count; i++)
            {
                // Only entries from the removed index onward shift down one slot; entries before
                // it keep their depth, and each entry uses its own defaultDrawOrder.
                popupStack[i].popupPanel.depth = popupStack[i].defaultDrawOrder + (10 * i);
                popupStack[i].popupPanel.sortingOrder = popupStack[i].defaultDrawOrder + (10 * i);
            }
        }

        //최상단에 위치
        targetPopup.popupPanel.depth = targetPopup.defaultDrawOrder + (10 * popupStack.Count);
        // depth and sortingOrder are set to the same value everywhere in this class, so both must
        // change together.
        targetPopup.popupPanel.sortingOrder = targetPopup.defaultDrawOrder + (10 * popupStack.Count);

        // The target ends as the last element, which GetFrontDepth and HidePopup treat as the
        // front.
        popupStack.Add(targetPopup);




    }
    /// <summary>
    /// Loads and instantiates the prefab for popupType under parent, resets its scale to one and
    /// sets both draw values from GetFrontDepth, but does not push it; each Show method pushes
    /// after SetPopupInfo. Returns null when the asset fails to load.
    /// </summary>
    public static EarthKeeperPopupUI CreateUI(PopupType popupType, Transform parent, Vector3 localPosition)
    {
        GameObject popupSrc = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, string.Format("UI/Popup/{0}", popupType.ToString()));
        if (popupSrc != null)
        {
            GameObject popupObj = Instantiate(popupSrc);
            popupObj.transform.parent = parent;
            popupObj.transform.localPosition = localPosition;
            popupObj.transform.localScale = Vector3.one;
            // The component found here may be a subclass; the Show methods cast it or use
            // GetComponent to reach their own popup type.
            EarthKeeperPopupUI popupData = popupObj.GetComponent<EarthKeeperPopupUI>();
            // Depth is taken from the stack top at this moment, so a popup created but not yet
            // pushed is not counted by the next CreateUI.
            popupData.popupPanel.depth = GetFrontDepth(popupData);
            popupData.popupPanel.sortingOrder = GetFrontDepth(popupData);
            return popupData;
        }
        return null;
    }
    /// <summary>
    /// With an empty stack the target's defaultDrawOrder is used; otherwise the top panel's depth
    /// plus 10, e.g. a top popup at 210 gives 220.
    /// </summary>
    public static int GetFrontDepth(EarthKeeperPopupUI target)
    {
        if (popupStack.Count < 1)
        {
            return target.defaultDrawOrder;
        }
        else
        {
            return popupStack[popupStack.Count - 1].popupPanel.depth + 10;
        }
    }

    /// <summary>
    /// Yes/no popup with a currency icon beside the price: no title, desc as the body text, and
    /// goodsPrice.ToString() as the icon label, e.g. 300f shows as 300.
    /// </summary>
    public static void ShowPricePopup(string desc, Wealth.WealthType goodsType, float goodsPrice, Action okAction, Action cancelAction, Transform parent)
    {
        EarthKeeperPopupUI popupData = CreateUI(PopupType.YesNoPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            string wealthImgSpriteName = string.Empty;
            // A wealth type not listed here leaves the sprite name empty, so SetPopupInfo hides
            // the icon group and uses the centered description.
            switch (goodsType)
            {
                case Wealth.WealthType.gold:
                    wealthImgSpriteName = "frame_top_gold";
                break;
                case Wealth.WealthType.friendPoint:
                    wealthImgSpriteName = "frame_top_friend";
                    break;
                case Wealth.WealthType.stone:
                    wealthImgSpriteName = "frame_top_godstone";
                    break;
                case Wealth.WealthType.pvpShopPoint:
                    wealthImgSpriteName = "frame_top_goldbar";
                    break;
                case Wealth.WealthType.market:
                    wealthImgSpriteName = "frame_top_won";
                    wealthImgSpriteName = "frame_top_dollar";
                break;
            }
            popupData.SetPopupInfo(PopupType.YesNoPopup, string.Empty, desc, wealthImgSpriteName, goodsPrice.ToString(), okAction, cancelAction);
            // For a freshly created popup this check always adds it; it matters where an existing
            // popup is reused, as in ShowStatusPopup.
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowAttendancePopup(int attendanceCount, Action okAction, Action cancelAction, Transform parent)
    {
        // A direct cast: the prefab's popup component must be an AttendancePopup, and a null from
        // CreateUI passes through the cast and skips setup.
        AttendancePopup popupData = (AttendancePopup)CreateUI(PopupType.AttendancePopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.AttendancePopup, attendanceCount, okAction, cancelAction);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowYesNoPopup(string desc, Action okAction, Action cancelAction, Transform parent)
    {
        EarthKeeperPopupUI popupData = CreateUI(PopupType.YesNoPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            string spriteName = string.Empty;
            // An empty sprite name sends SetPopupInfo down the no-icon branch, so desc appears in
            // the centered label when the prefab has one.
            popupData.SetPopupInfo(PopupType.YesNoPopup, string.Empty, desc, spriteName, string.Empty, okAction, cancelAction);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    /// <summary>
    /// Reuses an existing status popup, front-most first, instead of creating a second one: it is
    /// reparented, moved and brought to the front with SortFront, then refilled with the new unit.
    /// </summary>
    public static void ShowStatusPopup(Entity unitItem, Action okAction, Transform parent, Vector3 position, bool bgShow = true, bool modelShow = false)
    {
        UnitStatusPopup popupData = (UnitStatusPopup)GetPopupUI(PopupType.StatusPopup);
        if (popupData != null)
        {
            popupData.transform.parent = parent;
            popupData.transform.localPosition = position;
            popupData.transform.localScale = Vector3.one;
            // SortFront already appends the popup, so the Contains check below does not add it
            // again.
            SortFront(popupData);
        }
        else
        {
            // Created at zero and then moved to position, ending where the reuse branch would
            // place it.
            popupData = (UnitStatusPopup)CreateUI(PopupType.StatusPopup, parent, Vector3.zero);
            popupData.transform.parent = parent;
            popupData.transform.localPosition = position;
            popupData.transform.localScale = Vector3.one;
        }
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.StatusPopup, unitItem, bgShow, modelShow, okAction, null);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowFriendShipPopup(Transform parent)
    {
        FriendShipInfoPopup popupData = (FriendShipInfoPopup)CreateUI(PopupType.FriendShipPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.FriendShipPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowStarRewardPopup(Transform parent)
    {
        StarRewardPopup popupData = (StarRewardPopup)CreateUI(PopupType.StarRewardPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.StarRewardPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }
    public static void ShowEFCInfoPopup(Transform parent)
    {
        EFCInfoPopup popupData = (EFCInfoPopup)CreateUI(PopupType.EFCInfoPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.EFCInfoPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowEFCInfoRewardPopup(Transform parent)
    {
        EFCRewardPopup popupData = (EFCRewardPopup)CreateUI(PopupType.EFCRewardPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.EFCRewardPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }
    public static void ShowFriendListPopup(Transform parent, object param)
    {
        FriendListPopup popupData = (FriendListPopup)CreateUI(PopupType.FriendListPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            // In the base class the object overload ignores param and only records the type and
            // starts the tween.
            popupData.SetPopupInfo(PopupType.FriendListPopup, param);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }

    }
    public static void ShowFriendInfoPopup(Transform parent, User.FriendInfo param)
    {
        FriendInfoPopup popupData = (FriendInfoPopup)CreateUI(PopupType.FriendInfoPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.FriendInfoPopup, param);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }

    }
    public static void ShowFriendPVPInfoPopup(Transform parent, User.FriendInfo param)
    {
        FriendPVPInfoPopup popupData = (FriendPVPInfoPopup)CreateUI(PopupType.FriendPVPInfoPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.FriendPVPInfoPopup, param);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }

    }
    public static void ShowMissionListPopup(Transform parent)
    {
        MissionListPopup popupData = (MissionListPopup)CreateUI(PopupType.MissionListPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.MissionListPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }

    }

    public static void ShowRecuInfoPopup(LornerenData.SlotData slotData,EventData eventData, Transform parent, Vector3 localPosition)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.RecuInfoPopup, parent, localPosition);
        // Unlike the cast-based Show methods, these look the component up with GetComponent, so a
        // prefab without the expected popup type yields null instead of an InvalidCastException.
        UnitThumbScrollViewPopup popupData = popupUI.GetComponent<UnitThumbScrollViewPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.RecuInfoPopup, slotData,eventData);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            // A prefab lacking the expected component is destroyed at once, so no unstacked popup
            // is left in the scene.
            GameObject.DestroyImmediate(popupUI.gameObject);
        }

    }
    public static void ShowProductPopup(Transform parent, ProductData.ProductType productType)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.ShopPopup, parent, Vector3.zero);
        ProductPopup popupData = popupUI.GetComponent<ProductPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.ShopPopup, productType);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }

    }
    public static void ShowPackageShop(Transform parent)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.PackageShopPopup, parent, Vector3.zero);
        PackageShopPopup popupData = popupUI.GetComponent<PackageShopPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.PackageShopPopup);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }

    }
    public static void ShowMainNoticePopup(Transform parent)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.MainNoticePopup, parent, Vector3.zero);
        MainNoticePopup popupData = popupUI.GetComponent<MainNoticePopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.MainNoticePopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }
    }

    public static void ShowWebViewPopup(Transform parent, string titleImgName, string url)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.WebViewPopup, parent, Vector3.zero);
        WebViewPopup popupData = popupUI.GetComponent<WebViewPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.WebViewPopup, titleImgName ,url , string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }
    }


    public static void ShowCreditPopup(Transform parent)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.CreditPopup, parent, Vector3.zero);
        CreditPopup popupData = popupUI.GetComponent<CreditPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.CreditPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }
    }

    public static void ShowAccountSelectPopup(string prevUserName,string prevUserLevel,string userName, string userLevel, Action okAction, Action cancelAction, Transform parent)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.AccountSelectPopup, parent, Vector3.zero);
        AccountSelectPopup popupData = popupUI.GetComponent<AccountSelectPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.AccountSelectPopup, prevUserName , prevUserLevel  ,userName , userLevel , okAction,cancelAction);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }
    }

    public static void ShowPurchaseInfoPopup(Transform parent)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.PurchaseInfoPopup, parent, Vector3.zero);
        PurchaseInfoPopup popupData = popupUI.GetComponent<PurchaseInfoPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.PurchaseInfoPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }
    }

    /// <summary>
    /// Returns the configured popup, or null when the component was missing and the object was
    /// destroyed.
    /// </summary>
    public static ModeSelectPopup ShowModeSelectPopup(Transform parent)
    {
        EarthKeeperPopupUI popupUI = CreateUI(PopupType.ModeSelectPopup, parent, Vector3.zero);
        ModeSelectPopup popupData = popupUI.GetComponent<ModeSelectPopup>();
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.ModeSelectPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
        else if (popupUI)
        {
            GameObject.DestroyImmediate(popupUI.gameObject);
        }
        return popupData;
    }

    public static void ShowPVPRewardPopup(Transform parent)
    {
        PVPRewardPopup popupData = (PVPRewardPopup)CreateUI(PopupType.PVPRewardPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.PVPRewardPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowPVPClassPopup(Transform parent)
    {
        PVPClassPopup popupData = (PVPClassPopup)CreateUI(PopupType.PVPClassPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.PVPClassPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }
    /// <summary>
    /// Uses the base type directly, so any EarthKeeperPopupUI component on the prefab is accepted.
    /// </summary>
    public static void ShowPVPClassInfoPopup(Transform parent)
    {
        EarthKeeperPopupUI popupData = CreateUI(PopupType.PVPClassInfoPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            popupData.SetPopupInfo(PopupType.PVPClassInfoPopup, string.Empty, string.Empty, string.Empty, string.Empty);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    public static void ShowPermissionPopup(Transform parent,System.Action closeAction)
    {
        EarthKeeperPopupUI popupData = CreateUI(PopupType.PermissionPopup, parent, Vector3.zero);
        if (popupData != null)
        {
            // closeAction is stored as both callbacks, so either button runs it.
            popupData.SetPopupInfo(PopupType.PermissionPopup, string.Empty, string.Empty, string.Empty, string.Empty, closeAction,closeAction);
            if (!s_popupStack.Contains(popupData))
            {
                s_popupStack.Add(popupData);
            }
        }
    }

    /// <summary>
    /// Closes the front popup as if its cancel button were pressed, running its cancel callback;
    /// does nothing on an empty stack.
    /// </summary>
    public static void HidePopup()
    {
        if (s_popupStack.Count > 0)
        {
            s_popupStack[s_popupStack.Count - 1].OnClickCancel();
        }
    }

    /// <summary>
    /// Records the type, sets the title, routes descText to one of two labels and starts the open
    /// tween. A non-empty icon sprite shows the image group and puts the text in descLabel; without
    /// one, the group is hidden and descCenterLabel is used. Either way, the other label is the
    /// fallback when the preferred one is null. Earlier callbacks are replaced.
    /// </summary>
    public virtual void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", Action okAction = null, Action cancelAction = null)
    {

        m_popupType = popupType;
        if (titleLabel != null)
        {
            titleLabel.text = titleText;
        }

        if (iconSpriteName != string.Empty)
        {
            if (imgAlign != null)
            {
                imgAlign.gameObject.SetActive(true);
            }
            if (imgIcon != null)
            {
                imgIcon.spriteName = iconSpriteName;
                imgIcon.MakePixelPerfect();
            }
            if (imgLabel != null)
            {
                imgLabel.text = IconText;
            }
            if (imgAlign != null)
            {
                // Alignment runs after the sprite and text are set, so it works on their new
                // sizes.
                imgAlign.SetAllign();
            }

            if (descLabel != null)
            {
                descLabel.gameObject.SetActive(true);
                descLabel.text = descText;
                // Only one description label stays active: the centered one is hidden whenever
                // descLabel takes the text.
                if (descCenterLabel != null)
                {
                    descCenterLabel.gameObject.SetActive(false);
                }
            }
            else if (descCenterLabel != null)
            {
                descCenterLabel.gameObject.SetActive(true);
                descCenterLabel.text = descText;
            }
        }
        else
        {
            if (imgAlign != null)
            {
                imgAlign.gameObject.SetActive(false);
            }
            if (descCenterLabel != null)
            {
                descCenterLabel.gameObject.SetActive(true);
                descCenterLabel.text = descText;
                if (descLabel != null)
                {
                    descLabel.gameObject.SetActive(false);
                }
            }
            else if (descLabel != null)
            {
                descLabel.gameObject.SetActive(true);
                descLabel.text = descText;
            }
        }
        // Plays the position tween forward to open; HideUI plays it in reverse to close.
        if (movePosition != null)
        {
            movePosition.Play(true);
        }

        m_okAction = okAction;
        m_cancelAction = cancelAction;
    }
    /// <summary>
    /// Base version for popups configured by a single object: it ignores param and touches no
    /// labels or callbacks, so these stay as they were (null on a fresh instance).
    /// </summary>
    public virtual void SetPopupInfo(PopupType popupType, object param)
    {
        m_popupType = popupType;
        if (movePosition != null)
        {
            movePosition.Play(true);
        }
    }
    /// <summary>
    /// Empty in the base class; RefreshAll calls it on each stacked popup.
    /// </summary>
    protected virtual void Refresh()
    {

    }

    public static void RefreshAll()
    {
        // Walks from back to front, calling Refresh on every stacked popup.
        for (int i = 0; i < s_popupStack.Count; i++)
        {
            s_popupStack[i].Refresh();
        }
    }

    public virtual void OnClickOK()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
        if (m_okAction != null)
        {
            // The callback runs before HideUI, while the popup is still on the stack and alive.
            m_okAction();
            // Cleared so that a second click during the closing tween cannot run it again.
            m_okAction = null;
        }
        HideUI();

    }
    /// <summary>
    /// Same pattern as OnClickOK for the cancel callback; HidePopup reaches popups through this
    /// method.
    /// </summary>
    public virtual void OnClickCancel()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
        if (m_cancelAction != null)
        {
            m_cancelAction();
            m_cancelAction = null;
        }
        HideUI();
    }

    public virtual void HideUI()
    {
        if (movePosition != null)
        {
            // The popup stays on the stack until the reverse tween finishes and _hideUI runs from
            // onFinished.
            EventDelegate.Add(movePosition.onFinished, _hideUI);
            movePosition.Play(false);
        }
        else
        {
            _hideUI();
        }
    }
    public virtual void _hideUI()
    {
        if (s_popupStack.Contains(this))
        {
            s_popupStack.Remove(this);
        }
        // Destroyed only after it leaves the stack, so the list does not keep this popup once it
        // is gone; unloading unused assets and a full GC follow to release what it referenced.
        GameObject.DestroyImmediate(this.gameObject);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
