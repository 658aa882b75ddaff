// Stand-in for the ad SDK's manager, which does not run here: each call only logs itself and the
// manufacturer it is for, so that a run shows which ad was asked for.
using UnityEngine;

namespace YFAPI.ADV
{
    public enum AdvManufacturer { ChangShangJia, YouLiangHui }

    public class YFAdvMgr : MonoBehaviour
    {
        public void RewardAD() { Debug.Log("YFAdvMgr.RewardAD()"); }
        public void LoadExpressRewardAd() { Debug.Log("YFAdvMgr.LoadExpressRewardAd()"); }
        public void LoadExpressFullScreenVideoAd() { Debug.Log("YFAdvMgr.LoadExpressFullScreenVideoAd()"); }
        public void LoadExpressBannerAd() { Debug.Log("YFAdvMgr.LoadExpressBannerAd()"); }
        public void LoadExpressFeedAd() { Debug.Log("YFAdvMgr.LoadExpressFeedAd()"); }
        public void LoadSplashAd(AdvManufacturer m) { Debug.Log("YFAdvMgr.LoadSplashAd(" + m + ")"); }
        public void ShowExpressRewardAd(AdvManufacturer m) { Debug.Log("YFAdvMgr.ShowExpressRewardAd(" + m + ")"); }
        public void ShowExpressFullScreenVideoAd(AdvManufacturer m) { Debug.Log("YFAdvMgr.ShowExpressFullScreenVideoAd(" + m + ")"); }
        public void ShowExpressBannerAd(AdvManufacturer m) { Debug.Log("YFAdvMgr.ShowExpressBannerAd(" + m + ")"); }
        public void CloseBannerAd(AdvManufacturer m) { Debug.Log("YFAdvMgr.CloseBannerAd(" + m + ")"); }
        public void ShowExpressFeedAd() { Debug.Log("YFAdvMgr.ShowExpressFeedAd()"); }
    }
}
