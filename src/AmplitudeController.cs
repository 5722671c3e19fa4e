/*
 * Forwards in-game messages to Amplitude analytics as named events with property dictionaries, and
 * keeps Amplitude user properties in step with the player's saved data. Awake initializes the
 * Amplitude singleton and then subscribes one handler per message type, so every handler can call
 * Amplitude.Instance directly. Each handler maps game enums to fixed strings, fills a dictionary
 * and passes it to LogEvent, which picks the Amplitude overload by whether any properties were
 * set. Some handlers throw ArgumentOutOfRangeException for enum values they do not map, while
 * others skip the unmapped key and still log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AmplitudeController : MonoBehaviour
{
    /// <summary>
    /// Amplitude API key used by init in Awake; it is serialized so it can be set per scene or
    /// prefab.
    /// </summary>
    [SerializeField] private string _apiKey = "YOUR_AMPLITUDE_API_KEY";

    private void Awake()
    {
        Amplitude amplitude = Amplitude.Instance;
        amplitude.logging = true;
        // Initialization runs before the listeners are registered, so no handler can reach
        // Amplitude before init has been called.
        amplitude.init(_apiKey);

        MessagesSystem.AddListener<GameAppEventMessage>(OnGameAppMessage);
        MessagesSystem.AddListener<TutorialPartPassedMessage>(OnTutorialPartPassedMessage);
        MessagesSystem.AddListener<TopGradeMessage>(OnTopGradeMessage);
        MessagesSystem.AddListener<BoosterUsedMessage>(OnBoosterUsedMessage);
        MessagesSystem.AddListener<GameEndMessage>(OnGameEndMessage);
        MessagesSystem.AddListener<GameRestartUIMessage>(OnGameRestartUIMessage);
        MessagesSystem.AddListener<PurchasesEventMessage>(OnPurchasesEventMessage);
        MessagesSystem.AddListener<AdsVideoEventMessage>(OnAdsVideoEventMessage);
        MessagesSystem.AddListener<InviteEventMessage>(OnInviteEventMessage);
        MessagesSystem.AddListener<ResourceChangedMessage>(OnResourceChangedMessage);
        MessagesSystem.AddListener<UserDataPropertyChanged>(OnUserDataPropertyChanged);
        MessagesSystem.AddListener<UserDataLoadMessage>(OnUserDataLoadMessage);
    }
    
    private void OnUserDataLoadMessage(object sender, UserDataLoadMessage msg)
    {
        // Only a load flagged Default sends the full property set; any other load sends nothing
        // from here. The keys match the strings used in OnResourceChangedMessage, so later
        // resource changes target the same user properties.
        if (msg.Default)
        {
            var properties = new Dictionary<string, object>
            {
                {"Clear", msg.Data.Get(Resource.ClearBooster)},
                {"Upgrade", msg.Data.Get(Resource.UpgradeBooster)},
                {"Hammer", msg.Data.Get(Resource.HammerBooster)},
                {"Undo", msg.Data.Get(Resource.UndoBooster)},
                {"NoADS", msg.Data.Get(Resource.RemoveAds)},
                {"Videos Reward", msg.Data.Get(Resource.VideoRewardsCounter)},
                {"PromoCode Reward", msg.Data.Get(Resource.InviterRewardCounter)},
                {"Best Score", msg.Data.Get(Resource.TopScore)},
                {"Part", msg.Data.Get(Resource.OpenLevel)},
                {"Sound", msg.Data.SoundsEnabled ? "On" : "Off"},
                {"Music", msg.Data.MusicEnabled ? "On" : "Off"},
                {"Notification", msg.Data.NotificationsActive ? "On" : "Off"}
            };
            Amplitude.Instance.setUserProperties(properties);
        }
    }
    
    private void OnUserDataPropertyChanged(object sender, UserDataPropertyChanged msg)
    {
        // msg.Name is compared with nameof results, which are the plain member names such as
        // "SoundsEnabled". Any other property name falls through and sends nothing.
        switch (msg.Name)
        {
            case nameof(msg.Data.SoundsEnabled):
                Amplitude.Instance.appendUserProperty("Sound", msg.Data.SoundsEnabled ? "On" : "Off");
                break;
            case nameof(msg.Data.MusicEnabled):
                Amplitude.Instance.appendUserProperty("Music", msg.Data.MusicEnabled ? "On" : "Off");
                break;
            case nameof(msg.Data.NotificationsActive):
                Amplitude.Instance.appendUserProperty("Notification", msg.Data.NotificationsActive ? "On" : "Off");
                break;
        }
    }

    private void OnResourceChangedMessage(object sender, ResourceChangedMessage msg)
    {
        // Stays empty for any resource the switch does not list, and the check below then drops
        // the change.
        string keyValue = "";
        switch (msg.Resource)
        {
            case Resource.ClearBooster:
                keyValue = "Clear";
                break;
            case Resource.UpgradeBooster:
                keyValue = "Upgrade";
                break;
            case Resource.HammerBooster:
                keyValue = "Hammer";
                break;
            case Resource.UndoBooster:
                keyValue = "Undo";
                break;
            case Resource.RemoveAds:
                keyValue = "NoADS";
                break;
            case Resource.VideoRewardsCounter:
                keyValue = "Videos Reward";
                break;
            case Resource.InviterRewardCounter:
                keyValue = "PromoCode Reward";
                break;
            case Resource.TopScore:
                keyValue = "Best Score";
                break;
            case Resource.OpenLevel:
                keyValue = "Part";
                break;
        }

        // Example: a change to Resource.TopScore with value 1200 sets keyValue to "Best Score" and
        // sends appendUserProperty("Best Score", 1200).
        if (!String.IsNullOrEmpty(keyValue))
        {
            Amplitude.Instance.appendUserProperty(keyValue, msg.Value);
        }
    }

    private void OnInviteEventMessage(object sender, InviteEventMessage msg)
    {
        var properties = new Dictionary<string, object>();
        // An event type not listed here leaves the dictionary empty, so LogEvent sends "PromoCode"
        // with no properties.
        switch (msg.Event)
        {
            case InviteEventMessage.EventType.Requested:
                properties["Status"] = "Requested";
                break;
            case InviteEventMessage.EventType.Sent:
                properties["Status"] = "Sent";
                break;
            case InviteEventMessage.EventType.Activated:
                properties["Status"] = "Activated";
                break;
            case InviteEventMessage.EventType.Rewarded:
                properties["Status"] = "Rewarded";
                break;
        }
        LogEvent("PromoCode", properties);
    }

    private void OnAdsVideoEventMessage(object sender, AdsVideoEventMessage msg)
    {
        // Videos shown through the callback form of MobileAdsMB.ShowVideo carry no reward, so they
        // stop here and are not logged.
        if (msg.Reward == null) return;

        var properties = new Dictionary<string, object>();
        // DecompositeShopReward can return null, making the switch value null; then no "Type" key
        // is added. RemoveAds rewards are reported as "Restore".
        switch (DecompositeShopReward(msg.Reward)?.Type)
        {
            case Resource.HammerBooster:
                properties["Type"] = "Hammer";
                break;
            case Resource.ClearBooster:
                properties["Type"] = "Clear";
                break;
            case Resource.UndoBooster:
                properties["Type"] = "Undo";
                break;
            case Resource.UpgradeBooster:
                properties["Type"] = "Upgrade";
                break;
            case Resource.RemoveAds:
                properties["Type"] = "Restore";
                break;
        }
        // The Started event that MobileAdsMB also sends is not mapped, so such a message is logged
        // with only a "Type" key.
        switch (msg.Event)
        {
            case AdsVideoEventMessage.EventType.Opening:
                properties["Event"] = "OnAdOpening";
                break;
            case AdsVideoEventMessage.EventType.Rewarded:
                properties["Event"] = "OnAdRewarded";
                break;
            case AdsVideoEventMessage.EventType.LeavingApp:
                properties["Event"] = "OnAdLeavingApplication";
                break;
        }
        LogEvent("Video", properties);
    }

    private void OnPurchasesEventMessage(object sender, PurchasesEventMessage msg)
    {
        // An unmapped content id throws at the switch below, before any event is logged.
        var cId = ProductsMeta.GetProductContentId(msg.Id);
        var properties = new Dictionary<string, object>();
        var purchaseReward = DecompositeShopReward(msg.Data.Reward);
        switch (cId)
        {
            case ProductContentId.Undo:
                properties["contentType"] = "Undo";
                break;
            case ProductContentId.Upgrade:
                properties["contentType"] = "Upgrade";
                break;
            case ProductContentId.Clear:
                properties["contentType"] = "Clear";
                break;
            case ProductContentId.Hammer:
                properties["contentType"] = "Hammer";
                break;
            case ProductContentId.RemoveAds:
                properties["contentType"] = "RemoveAds";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        properties["contentId"] = ProductsMeta.GetProductString(msg.Id);
        // numItems is 0 when the purchase reward holds none of the five filtered resource types.
        properties["numItems"] = purchaseReward != null ? purchaseReward.Amount : 0;
        // currency and price are null when the message carries no product, and the key is still
        // added with a null value.
        properties["currency"] = msg.Product?.metadata.isoCurrencyCode;
        properties["price"] = msg.Product?.metadata.localizedPrice;
        switch (msg.Event)
        {
            // StartBuy returns and the other cases break; both end the method the same way.
            case PurchasesEventMessage.EventType.StartBuy:
                LogEvent("Initiated Checkout", properties);
                return;
            case PurchasesEventMessage.EventType.SuccessBuy:
                LogEvent("Purchased", properties);
                break;
            case PurchasesEventMessage.EventType.FailedBuy:
                LogEvent("Purchase Cancelled", properties);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void OnGameRestartUIMessage(object sender, GameRestartUIMessage msg)
    {
        // Restarts from tutorial mode are not tracked.
        if (msg.LastTutorMode) return;
        var properties = new Dictionary<string, object>();
        properties["Part"] = msg.LastLevel;
        properties["Grade"] = msg.LastTopGrade;
        properties["Score"] = msg.LastScores;
        // The background index is sent one-based, so index 0 is reported as 1.
        properties["Back"] = msg.BackgroundIndex + 1;
        switch (msg.Place)
        {
            case GameRestartUIMessage.PlaceType.GameOver:
                properties["Position"] = "GO";
                break;
            case GameRestartUIMessage.PlaceType.Settings:
                properties["Position"] = "Settings";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        LogEvent("Restart", properties);
    }

    private void OnGameEndMessage(object sender, GameEndMessage msg)
    {
        var properties = new Dictionary<string, object>();
        properties["Score"] = msg.Result.TotalScore;
        properties["Part"] = msg.Result.PlayLevel;
        // Only a loss adds "Grade"; any result other than Win or Lose logs nothing.
        switch (msg.Result.Result)
        {
            case GameResults.State.Win:
                LogEvent("Part Complete", properties);
                break;
            case GameResults.State.Lose:
                properties["Grade"] = msg.Result.MaxGrade;
                LogEvent("GO", properties);
                break;
        }
    }

    private void OnBoosterUsedMessage(object sender, BoosterUsedMessage msg)
    {
        var properties = new Dictionary<string, object>();
        // A booster not listed here is still logged, just without a "Boost" key.
        switch (msg.Booster)
        {
            case Resource.UndoBooster:
                properties["Boost"] = "Undo";
                break;
            case Resource.ClearBooster:
                properties["Boost"] = "Clear";
                break;
            case Resource.UpgradeBooster:
                properties["Boost"] = "Upgrade";
                break;
            case Resource.HammerBooster:
                properties["Boost"] = "Hammer";
                break;
        }
        // Success is 1 when the use went through and 0 when it was cancelled.
        properties["Success"] = (msg.IsCancel == false) ? 1: 0;
        LogEvent("Boost", properties);
    }

    private void OnTopGradeMessage(object sender, TopGradeMessage msg)
    {
        // Only grades flagged as the user's top grade are logged.
        if (!msg.IsTopUserGrade) return;
        var properties = new Dictionary<string, object>()
        {
            {"Grade", msg.TopGrade},
            {"Part", msg.Level},
        };
        LogEvent("Grade Open", properties);
    }

    private void OnTutorialPartPassedMessage(object sender, TutorialPartPassedMessage msg)
    {
        string mode = "";
        switch (msg.Mode)
        {
            case TutorialPartPassedMessage.StartMode.Intro:
                mode = "Intro";
                break;
            case TutorialPartPassedMessage.StartMode.Settings:
                mode = "Settings";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        string part = "";
        switch (msg.Type)
        {
            case TutorialPartPassedMessage.PartType.GamePlay:
                part = "GP";
                break;
            case TutorialPartPassedMessage.PartType.Undo:
                part = "Undo";
                break;
            case TutorialPartPassedMessage.PartType.Upgrade:
                part = "Upgrade";
                break;
            case TutorialPartPassedMessage.PartType.Clear:
                part = "Clear";
                break;
            case TutorialPartPassedMessage.PartType.Hammer:
                part = "Hammer";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Success is fixed at 1 because this handler runs only for passed parts.
        var properties = new Dictionary<string, object>()
        {
            {"ContentID", part},
            {"Mode", mode},
            {"Success", 1}
        };
        LogEvent("Tutorial", properties);
    }

    private void OnGameAppMessage(object sender, GameAppEventMessage msg)
    {
        switch (msg.Event)
        {
            // Pause events are accepted but deliberately not logged; any type other than AppPause
            // or AppLike throws.
            case GameAppEventMessage.EventType.AppPause:
                break;
            case GameAppEventMessage.EventType.AppLike:
                LogEvent("Like");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #region Utils

    private void LogEvent(string eventName, IDictionary<string, object> properties = null)
    {
        // An empty dictionary, as left by the invite handler for an unmapped type, is sent through
        // the overload without properties.
        if (properties == null || properties.Count == 0)
        {
            Amplitude.Instance.logEvent(eventName);
            return;
        }

        Amplitude.Instance.logEvent(eventName, properties);
    }

    /// <summary>
    /// Returns the first resource reward whose type passes the filter, or null when none does.
    /// </summary>
    private ResourceReward DecompositeShopReward(RewardBase reward)
    {
        // The filter keeps only the booster and RemoveAds resource types, the same five that the
        // video and purchase handlers map, so rewards of other kinds yield null here.
        return RewardsUtils.DecompositeRewards<ResourceReward>(reward, r => r.Type == Resource.HammerBooster ||
                                                             r.Type == Resource.ClearBooster ||
                                                             r.Type == Resource.UndoBooster ||
                                                             r.Type == Resource.UpgradeBooster ||
                                                             r.Type == Resource.RemoveAds).FirstOrDefault();
    }
    #endregion
}
