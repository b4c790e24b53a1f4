/*
 * Shows a web page inside a popup. SetPopupInfo takes the title sprite name and the URL, then
 * waits for the popup's move tween to finish before WebViewInit builds the web view under
 * webViewTop.
 */
using UnityEngine;

public class WebViewPopup : EarthKeeperPopupUI
{
    private WebViewObject webViewObject;
    public Transform webViewTop;

    public UISprite titleSprite;

    private string mUrl = string.Empty;

    public override void SetPopupInfo(PopupType popupType, string titleText = "", string descText = "", string iconSpriteName = "", string IconText = "", System.Action okAction = null, System.Action cancelAction = null)
    {
        // WebViewInit runs when movePosition finishes, and it removes itself again, so it runs
        // only once.
        EventDelegate.Add(movePosition.onFinished, WebViewInit);

        // titleText is used as a sprite name, not as displayed text.
        titleSprite.spriteName = titleText;
        titleSprite.MakePixelPerfect();

        // descText carries the URL that is loaded once the view exists.
        mUrl = descText;

        base.SetPopupInfo(popupType, titleText, descText, iconSpriteName, IconText, okAction, cancelAction);
    }

    void WebViewInit()
    {
        EventDelegate.Remove(movePosition.onFinished, WebViewInit);
        var webViewPosition = UICamera.mainCamera.WorldToScreenPoint(webViewTop.position);

        webViewObject = webViewTop.gameObject.AddComponent<WebViewObject>();
        webViewObject.Init((msg) =>
        {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        },
        false,
        "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
        null,
        false);

        // Screen y counts from the bottom, so the top margin is the screen height minus the
        // anchor's y. A height of 1920 with y 1500 gives a 420-pixel margin, so the view's top
        // edge sits at webViewTop.
        webViewObject.SetMargins(0, (int)(Screen.height - webViewPosition.y), 0, 0);

        webViewObject.LoadURL(mUrl);
        webViewObject.SetVisibility(true);
    }

    public override void HideUI()
    {
        // Closed before the slide-in finished: no view was built yet, and none is built now.
        EventDelegate.Remove(movePosition.onFinished, WebViewInit);
        if (webViewObject != null)
            webViewObject.SetVisibility(false);
        base.HideUI();
    }

    public void OnClickGoBack()
    {
        SoundManager.instance.PlayUISound(SoundManager.SoundType.effect, SoundManager.effectSoundName.btn_main.ToString(), false);
        // No view yet while the popup is still sliding in.
        if (webViewObject != null)
            webViewObject.GoBack();
    }
}
