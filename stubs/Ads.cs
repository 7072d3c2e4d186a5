// Stand-in for the ad service: each call prints one Debug.Log line that says which ad was asked
// for. No ad is shown and nothing is paid; MenuScript.RewardMoney is the rewarded video's pay-out.
using UnityEngine;

public class AdsScript : MonoBehaviour
{
    public void BuyCarAds() => Debug.Log("Ad: after buying a car");
    public void UpgradeAds() => Debug.Log("Ad: after an upgrade");
    public void EndRaceAds() => Debug.Log("Ad: end of race");
}

public class GBNHZshow : MonoBehaviour
{
    public void ShowNow() => Debug.Log("Ad: interstitial");
}
