/*
 * Configures the Kochava Tracker from inspector fields in Awake and then initializes it. It
 * optionally forwards attribution and consent-status callbacks to UnityEvents. The object then
 * persists across scenes and listens on MessagesSystem for game messages. It turns restarts, level
 * results, booster use, new top grades and tutorial steps into tracker events carrying custom
 * values. All Config setters are called before Tracker.Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Kochava;
using UnityEngine.Events;
using Event = Kochava.Event;
using EventType = Kochava.EventType;

public class KochavaController : MonoBehaviour
{
    [Header("App GUID Configuration")]
    [SerializeField]
    public string appGUID_UnityEditor = "";
    [SerializeField]
    public string appGUID_iOS = "";
    [SerializeField]
    public string appGUID_Android = "";
    [SerializeField]
    public string appGUID_WindowsStoreUWP = "";
    [SerializeField]
    public string appGUID_WindowsPC = "";
    [SerializeField]
    public string appGUID_MacOS = "";
    [SerializeField]
    public string appGUID_Linux = "";
    [SerializeField]
    public string appGUID_WebGL = "";

    [Header("Settings")]
    [SerializeField]
    public bool appAdLimitTracking = false;
    [SerializeField]
    public DebugLogLevel logLevel;
    [SerializeField]
    public bool sleepOnStart = false;

    [Header("Attribution Callback")]
    [SerializeField]
    public bool requestAttributionCallback = false;
    /// <summary>
    /// Invoked with the attribution string, but only hooked when requestAttributionCallback is on
    /// and this event is not null.
    /// </summary>
    [SerializeField]
    public AttributionChangeEvent attributionChangeEvent;

    [Header("Intelligent Consent Management")]
    [SerializeField]
    public bool intelligentConsentManagement = false;
    [SerializeField]
    public bool manualManagedConsentRequirements = false;
    /// <summary>
    /// Invoked without arguments on consent-status change, hooked only when
    /// intelligentConsentManagement is on and this event is not null.
    /// </summary>
    [SerializeField]
    public ConsentStatusChangeEvent consentStatusChangeEvent;

    [Header("Partner Configuration (Optional)")]
    [SerializeField]
    public string kochavaPartnerName = "";
    [SerializeField]
    public string kochavaPartnerApp = "";

#region MonoBehaviour
    private void Awake()
    {
        // Set the app GUID: the Android one when set, otherwise the editor one.
        string kochavaAppGUID = appGUID_UnityEditor;
        // An empty Android field falls back to the editor GUID, e.g. "" keeps appGUID_UnityEditor.
        if (appGUID_Android.Length > 0) { kochavaAppGUID = appGUID_Android; }

        // Set the log level.
        Tracker.Config.SetLogLevel(logLevel);

        // Specify your Kochava app GUID.
        Tracker.Config.SetAppGuid(kochavaAppGUID);

        // Set Request Attribution
        Tracker.Config.SetRetrieveAttribution(requestAttributionCallback);

        // Set Intelligent Consent Management
        Tracker.Config.SetIntelligentConsentManagement(intelligentConsentManagement);

        // This should only be done if you know the partner name and partner guid needed to manage the relationship.
        Tracker.Config.SetPartnerName(kochavaPartnerName);
        Tracker.Config.SetPartnerApp(kochavaPartnerApp);

        // (Media Attribution Only) (iOS Only) When enabled, the SDK will stop tracking any activity while in a sleep state.
        Tracker.Config.SetSleep(sleepOnStart);

        // (Media Attribution Only) (Android, and iOS versions prior to 14.5 only)
        //  When enabled, it will instruct the device’s Ad Network to limit the use of information for advertising purposes.
        if (!PlayerPrefs.HasKey("kou__latset"))
        {
            // The PlayerPrefs key works as a once-per-install flag. The limit-ad-tracking value is
            // applied only on the first run, and later changes to appAdLimitTracking do not reach
            // devices that already have the key.
            Tracker.Config.SetAppLimitAdTracking(appAdLimitTracking);
            PlayerPrefs.SetInt("kou__latset", 1);
        }

        // (Recommended) Initialization of the Kochava SDK should occur as early
        //  as possible in the application life cycle.
        Tracker.Initialize();

        // Setup the attribution change callback to get our attribution result.
        if (requestAttributionCallback)
        {
            if (attributionChangeEvent != null)
            {
                // Forwards each attribution result string to the inspector-assigned event.
                Tracker.SetAttributionHandler((String attribution) =>
                {
                    attributionChangeEvent.Invoke(attribution);
                });
            }
        }

        // Setup the consent status change callback to capture changes to consent status.
        if (intelligentConsentManagement)
        {
            if (consentStatusChangeEvent != null)
            {
                // Forwards each consent-status change to the inspector-assigned event.
                Tracker.SetConsentStatusChangeHandler(() =>
                {
                    consentStatusChangeEvent.Invoke();
                });
            }
        }

        // Keeps this object, and so its message listeners, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        // Listeners are added after Tracker.Initialize, so every event sent from the handlers goes
        // to an initialized tracker.
        MessagesSystem.AddListener<GameAppEventMessage>(OnGameAppMessage);
        MessagesSystem.AddListener<TutorialPartPassedMessage>(OnTutorialPartPassedMessage);
        MessagesSystem.AddListener<TopGradeMessage>(OnTopGradeMessage);
        MessagesSystem.AddListener<BoosterUsedMessage>(OnBoosterUsedMessage);
        MessagesSystem.AddListener<GameEndMessage>(OnGameEndMessage);
        MessagesSystem.AddListener<GameRestartUIMessage>(OnGameRestartUIMessage);
        MessagesSystem.AddListener<PurchasesEventMessage>(OnPurchasesEventMessage);
    }


    private void OnPurchasesEventMessage(object sender, PurchasesEventMessage msg)
    {
    }

    private void OnGameRestartUIMessage(object sender, GameRestartUIMessage msg)
    {
        // Restarts from tutorial mode are not reported.
        if (msg.LastTutorMode)
            return;
        var inputEvent = new Event("Restart");
        inputEvent.SetCustomValue("Grade", msg.LastTopGrade);
        inputEvent.SetCustomValue("Part", msg.LastLevel);
        inputEvent.SetCustomValue("Score", msg.LastScores);
        // Reported as BackgroundIndex plus one, e.g. index 2 is sent as 3.
        inputEvent.SetCustomValue("Back", msg.BackgroundIndex + 1);
        switch (msg.Place)
        {
            case GameRestartUIMessage.PlaceType.GameOver:
                inputEvent.SetCustomValue("Position" , "GO");
                break;
            case GameRestartUIMessage.PlaceType.Settings:
                inputEvent.SetCustomValue("Position", "Settings");
                break;
            default:
                // Any other place throws before SendEvent, so no Restart event is sent for it.
                throw new ArgumentOutOfRangeException();
        }
        
        Tracker.SendEvent(inputEvent);
    }

    private void OnGameEndMessage(object sender, GameEndMessage msg)
    {
        // Only Win and Lose send events; any other state sends nothing.
        switch (msg.Result.Result)
        {
            case GameResults.State.Win:
                var inputEvent = new Event("Part Complete");
                inputEvent.SetCustomValue("Score", msg.Result.TotalScore);
                inputEvent.SetCustomValue("Part", msg.Result.PlayLevel);
                Tracker.SendEvent(inputEvent);
                break;
            case GameResults.State.Lose:
                var gameOverEvent = new Event("GO");
                gameOverEvent.SetCustomValue("Score", msg.Result.TotalScore);
                gameOverEvent.SetCustomValue("Part", msg.Result.PlayLevel);
                gameOverEvent.SetCustomValue("Grade", msg.Result.MaxGrade);
                Tracker.SendEvent(gameOverEvent);
                break;
        }
    }

    private void OnBoosterUsedMessage(object sender, BoosterUsedMessage msg)
    {
        // A booster not listed below still sends a Boost event, only without a "Boost" value.
        var inputEvent = new Event("Boost");
        switch (msg.Booster)
        {
            case Resource.UndoBooster:
                inputEvent.SetCustomValue("Boost", "Undo");
                break;
            case Resource.ClearBooster:
                inputEvent.SetCustomValue("Boost", "Clear");
                break;
            case Resource.UpgradeBooster:
                inputEvent.SetCustomValue("Boost", "Upgrade");
                break;
            case Resource.HammerBooster:
                inputEvent.SetCustomValue("Boost", "Hammer");
                break;
        }

        // Success is sent as the string "0" for a cancelled use and "1" otherwise.
        if (msg.IsCancel)
        {
            inputEvent.SetCustomValue("Success", "0");
        }
        else
        {
            inputEvent.SetCustomValue("Success", "1");
        }
        
        Tracker.SendEvent(inputEvent);
    }

    private void OnTopGradeMessage(object sender, TopGradeMessage msg)
    {
        // Only a grade that is the user's new top grade is reported.
        if (!msg.IsTopUserGrade)
            return;
        var inputEvent = new Event(EventType.LevelComplete);
        // The event name encodes part and grade, e.g. Level 3 with TopGrade 7 gives "p3g7".
        inputEvent.name = $"p{msg.Level}g{msg.TopGrade}";
        inputEvent.SetCustomValue("Grade", msg.TopGrade);
        inputEvent.SetCustomValue("Part", msg.Level);
        
        Tracker.SendEvent(inputEvent);
    }

    private void OnTutorialPartPassedMessage(object sender, TutorialPartPassedMessage msg)
    {
        var inputEvent = new Event(EventType.TutorialComplete);
        // The start mode becomes the "mode" value; an unknown mode throws and nothing is sent.
        switch (msg.Mode)
        {
            case TutorialPartPassedMessage.StartMode.Intro:
                inputEvent.SetCustomValue("mode", "Intro");
                break;
            case TutorialPartPassedMessage.StartMode.Settings:
                inputEvent.SetCustomValue("mode", "Settings");
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The name set by the EventType constructor is replaced with a short part name.
        switch (msg.Type)
        {
            case TutorialPartPassedMessage.PartType.GamePlay:
                inputEvent.name = "GP";
                break;
            case TutorialPartPassedMessage.PartType.Undo:
                inputEvent.name = "Undo";
                break;
            case TutorialPartPassedMessage.PartType.Upgrade:
                inputEvent.name = "Upgrade";
                break;
            case TutorialPartPassedMessage.PartType.Clear:
                inputEvent.name = "Clear";
                break;
            case TutorialPartPassedMessage.PartType.Hammer:
                inputEvent.name = "Hammer";
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Every tutorial step that reaches this line is reported as a success.
        inputEvent.SetCustomValue("Success", "1");

        Tracker.SendEvent(inputEvent);
    }

    private void OnGameAppMessage(object sender, GameAppEventMessage msg)
    {
    }
#endregion

    /// <summary>
    /// Concrete non-generic subclasses let Unity serialize these events and show them in the
    /// inspector.
    /// </summary>
    [System.Serializable] public class ConsentStatusChangeEvent : UnityEvent { }
    [System.Serializable] public class AttributionChangeEvent : UnityEvent<String> { }
}
