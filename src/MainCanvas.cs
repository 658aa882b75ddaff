/*
 * Preloads four ad types one frame after Start and exposes handlers that ask HttpWork whether a
 * network and slot may show an ad, then act in the reply callback. The first string picks the
 * network, matching the AdvManufacturer passed on. The second names the slot: splash, reward,
 * interstitial, banner or feed. Splash is loaded, the other slots are shown, and a refused banner
 * is closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainCanvas : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Load());
    }

    IEnumerator Load()
    {
        // Waits one frame before preloading the reward, full-screen video, banner and feed ads.
        yield return null;
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.LoadExpressRewardAd();
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.LoadExpressFullScreenVideoAd();
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.LoadExpressBannerAd();
        UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.LoadExpressFeedAd();

    }

    public void CSJSplash()
    {
        // Nothing happens unless the callback reports success.
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "开屏", (isSuccess) =>
        {
            if (isSuccess == true)
            {
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.LoadSplashAd(YFAPI.ADV.AdvManufacturer.ChangShangJia);
            }

        });

    }

    public void CSJReward()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "激励", (isSuccess) =>
        {
            if (isSuccess == true)
            {
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressRewardAd(YFAPI.ADV.AdvManufacturer.ChangShangJia);
            }
        });
    }
    public void CSJFull()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "插屏", (isSuccess) =>
        {

            if (isSuccess == true)
            {
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressFullScreenVideoAd(YFAPI.ADV.AdvManufacturer.ChangShangJia);
            }
        });
    }

    public void CSJBanner()
    {
        // Unlike the other slots, a refusal here closes the banner for that network.
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "banner", (isSuccess) =>
        {
            if (isSuccess == true)
            {

                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressBannerAd(YFAPI.ADV.AdvManufacturer.ChangShangJia);
            }
            else
            {

                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.CloseBannerAd(YFAPI.ADV.AdvManufacturer.ChangShangJia);
            }
        });


    }
    public void CSJFeed()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("穿山甲", "信息流", (isSuccess) =>
        {
            if (isSuccess == true)
            {
                // The feed ad is shown without a network argument.
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressFeedAd();
            }
        });
    }

    public void YLHSplash()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "开屏", (isSuccess) =>
        {
            if (isSuccess == true)
            {
                // Same flow as the handlers above, passing YouLiangHui instead of ChangShangJia.
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.LoadSplashAd(YFAPI.ADV.AdvManufacturer.YouLiangHui);
            }

        });

    }

    public void YLHReward()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "激励", (isSuccess) =>
        {
            if (isSuccess == true)
            {
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressRewardAd(YFAPI.ADV.AdvManufacturer.YouLiangHui);
            }
        });
    }

    public void YLHFull()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "插屏", (isSuccess) =>
        {
            if (isSuccess == true)
            {
                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressFullScreenVideoAd(YFAPI.ADV.AdvManufacturer.YouLiangHui);
            }
        });
    }

    public void YLHBanner()
    {
        UnitySingleton<HttpWork>.Instance.GetCanShowAd("优量汇", "banner", (isSuccess) =>
        {
            if (isSuccess == true)
            {

                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.ShowExpressBannerAd(YFAPI.ADV.AdvManufacturer.YouLiangHui);
            }
            else
            {

                UnitySingleton<YFAPI.ADV.YFAdvMgr>.Instance.CloseBannerAd(YFAPI.ADV.AdvManufacturer.YouLiangHui);
            }
        });


    }

    public void ClearUserData()
    {

        using AndroidJavaObject javaObj = new AndroidJavaObject("com.yfyx.adunitylib.Unity2AndroidAD");
        // The using declaration disposes of the Java wrapper when the method returns.
        javaObj.Call("ClearUserData");
    }
}
