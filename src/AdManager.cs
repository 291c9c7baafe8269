/*
 * Wraps Google Mobile Ads and Unity Ads behind one component, so game code can show interstitial
 * and rewarded video ads without knowing which network is ready. Start initialises Unity Ads and
 * begins loading one AdMob rewarded video and one AdMob interstitial. Each show method tries the
 * networks in a fixed order, and falls back to requesting a new AdMob load when nothing is ready.
 * Closing an interstitial triggers a fresh request, so one is usually loading or loaded. ShowAd
 * also reads and updates the ad counters kept by the GameManager singleton.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using System.Collections;

public class AdManager : MonoBehaviour
{   
    //싱글톤
    public static AdManager Instance
    {
        get
        {
            // Looks the component up on the main camera on every access, so it only resolves when
            // an AdManager is attached to the camera tagged MainCamera.
            return Camera.main.GetComponent<AdManager>();
    }
    }

    InterstitialAd interstitial;
    

    /// <summary>
    /// RewardBasedVideoAd.Instance is one shared object, and RequestRewardVideo runs many times.
    /// This flag keeps the reward handler from being added more than once.
    /// </summary>
    bool rewardBasedEventHandlersSet = false;

     void Start()
    {

        UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        RequestRewardVideo();
        RequestAdmob();
    }

    void test()
    {

    }

    /// <summary>
    /// Waits waitTime seconds, then polls at the same interval until the interstitial reports
    /// loaded. With waitTime 0.5 the first check comes after 0.5 s, and later checks come every 0.5
    /// s.
    /// </summary>
    IEnumerator WaitAndShowBox(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        while (!interstitial.IsLoaded())
        {
            yield return new WaitForSeconds(waitTime);
        }
    }

    void OnEnable()
    {
 
    }

    void OnDisable()
    {

    }

    void OnDestroy()
    {
        // Detaches from the shared rewarded-video singleton, which outlives this component.
        RewardBasedVideoAd.Instance.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
    }
    //adMob 전면 광고 요청
    public void RequestAdmob()
    {

        //전면광고 아이디
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
        // Clean up interstitial ad before creating a new one.
        if (this.interstitial != null)
        {
            // An InterstitialAd serves only one load and show, so the previous one is released
            // before it is replaced.
            this.interstitial.Destroy();
        }

        // Create an interstitial.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.

        AdRequest request = new AdRequest.Builder().Build();

        // The close handler calls RequestAdmob again, so the next interstitial starts loading as
        // soon as the current one is dismissed.
        interstitial.OnAdClosed += this.HandleOnAdClosed;
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);


    }

    //adMob 동영상 광고 요청
    public void RequestRewardVideo()
    {
       
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);

        // The load above runs on every call; only the subscription is guarded.
        if(!rewardBasedEventHandlersSet)
        {
            rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
            rewardBasedEventHandlersSet = true;
        }
    }

    //adMob 동영상 광고 보상
    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {

    }

    //광고 출력 (전면광고)
    public void ShowFullAd()
    {
        // AdMob comes first here, and Unity Ads is the fallback; ShowAd uses the opposite order.
        if (this.interstitial != null &&  this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Show();
        }
        else
        {
            this.RequestAdmob();
        }
    }

    //광고 출력
    public void ShowAd()
    {

        // Any positive AdFree value suppresses ads entirely, and AdCount is left unchanged.
        if (UnitySingleton<GameManager>.Instance.AdFree > 0)
            return;

        // AdCount counts calls since the last shown ad. For example, if it is 2 and nothing is
        // ready, it becomes 3; if an ad shows, it goes back to 0.
        UnitySingleton<GameManager>.Instance.AdCount++;

        //Unity 광고
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnitySingleton<GameManager>.Instance.AdCount = 0;
            UnityEngine.Advertisements.Advertisement.Show();
        }
        //Admob 광고
        else if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            UnitySingleton<GameManager>.Instance.AdCount = 0;
            this.interstitial.Show();
        }
        else
        {
            this.RequestAdmob();
        }
    }

    //보상형 동영상 광고 있는지 체크
    public bool HasRewardAd()
    {
        bool isReady = false;

        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Checks the Unity placement "rewardedVideo" first, then AdMob. When neither is ready, it
        // starts a load and returns false, so a later call may succeed.
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            isReady = true;
        }
        else if (rewardBasedVideo.IsLoaded())
        {
            isReady = true;
        }
        else
        {
            RequestRewardVideo();
        }
        return isReady;
    }

    //보상형 동영상 광고 보기
    public bool ShowRewardAd()
    {
        bool isShow = false;
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
            // True means a show was started, not that the player earned the reward; Unity results
            // reach HandleShowResult.
            isShow = true;
        }
        else if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            isShow = true;
        }
        else
        {
            RequestRewardVideo();
        }
        return isShow;
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        this.RequestAdmob();
    }

    //광고 출력 결과 처리(unity)
    void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        // Only logs the outcome; no reward is granted here for any result.
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

}
