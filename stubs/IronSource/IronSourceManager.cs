// Stand-in for the ads SDK wrapper: no ad network here. A shown interstitial raises AdShown, a
// rewarded video is shown and watched to its end at once, and a click on this object is a tap on
// the shown ad.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public enum AdTypes
{
    INTERSTITIAL,
    RV
}

public class IronSourceManager : MonoSingleton<IronSourceManager>, IPointerClickHandler
{
    public static event Action AdShown;
    public static event Action AdClicked;
    public static event Action RVShown;
    public static event Action RVCompleted;

    public static bool IsRVAvailable => instance != null;

    public void ShowInterstitial()
    {
        Debug.Log("[ad] interstitial shown");
        AdShown.SafeInvoke();
    }

    public void ShowRV(Action<bool> onComplete)
    {
        Debug.Log("[ad] rewarded video shown and watched");
        RVShown.SafeInvoke();
        RVCompleted.SafeInvoke();
        onComplete(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        AdClicked.SafeInvoke();
    }

    protected override void InternalInit()
    {
    }

    protected override void InternalOnDestroy()
    {
    }
}
