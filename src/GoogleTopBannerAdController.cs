/*
 * Requests one banner ad in Start at the top or bottom of the screen, per isBottom, and ties its
 * visibility to this component: disabling hides it, enabling shows it, destruction frees it.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class GoogleTopBannerAdController : MonoBehaviour
{
    BannerView bottomBannerView;
    public string BANNER_ID = "ca-app-pub-3940256099942544/6300978111";
    public bool isBottom;

    // Use this for initialization
    void Start()
    {
        requestBottomBanner();
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void requestBottomBanner()
    {
        AdRequest request = new AdRequest.Builder().Build();
        if (bottomBannerView == null)
        {
            bottomBannerView = new BannerView(BANNER_ID, AdSize.Banner, isBottom ? AdPosition.Bottom : AdPosition.Top);
        }
        bottomBannerView.LoadAd(request);
    }

    void OnDestroy()
    {
        if (bottomBannerView != null)
        {
            bottomBannerView.Destroy();
        }
    }

    void OnDisable()
    {
        if (bottomBannerView != null)
        {
            bottomBannerView.Hide();
        }
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so on first enable the banner does not exist yet and Show
    /// is skipped.
    /// </summary>
    public void OnEnable()
    {
        if (bottomBannerView != null)
        {
            bottomBannerView.Show();
        }
    }
}
