// Stand-in for the ad service: shows and hides the banner, and tells whether it is shown.
using UnityEngine;

public class AdManager
{
    public static readonly AdManager SharedManager = new AdManager();
    public bool isBannerShown;

    public void showBanner() { isBannerShown = true; Debug.Log("Ads: banner shown"); }
    public void hideBanner() { isBannerShown = false; Debug.Log("Ads: banner hidden"); }
}
