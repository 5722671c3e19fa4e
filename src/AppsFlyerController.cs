using UnityEngine;

public class AppsFlyerController : MonoBehaviour
{
    [SerializeField] private string _AppsFlyerKey = "YOUR_APPSFLYER_DEV_KEY";
    [SerializeField] private string _AppsFlyeriOSID = "YOUR_IOS_APP_ID";
    [SerializeField] private string _AppsFlyerApkName = "com.example.game";

    private void Awake()
    {
        AppsFlyer.setAppsFlyerKey(_AppsFlyerKey);
#if UNITY_IOS
            AppsFlyer.setAppID(_AppsFlyeriOSID);
#else
        AppsFlyer.setAppID(_AppsFlyerApkName);
#endif
        AppsFlyer.init(_AppsFlyerKey, "AppsFlyerTrackerCallbacks");
    }
}
