using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MobileAdsMB))]
[RequireComponent(typeof(Purchases))]
public class GameApp : MonoSingleton<GameApp>
{
	private Purchases _purchases;
	private MobileAdsMB _ads;
	private UserData _userData;
	private IUserDataSerializer _userDataSerializer;

	private ISoundController _sounds;

	public MobileAdsMB Ads
	{
		get
		{
			if (_ads == null)
			{
				_ads = GetComponent<MobileAdsMB>();
			}

			return _ads;
		}
	}

	public Purchases Purchases
	{
		get
		{
			if (_purchases == null)
			{
				_purchases = GetComponent<Purchases>();
			}

			return _purchases;
		}
	}

	public UserData UserData
	{
		get
		{
			if (_userData == null)
			{
				Debug.Log("[User Data Load]");
				_userData = _userDataSerializer.Deserialize();
				bool isNew = false;
				if (_userData == null)
				{
					_userData = new UserData();
					isNew = true;
				}

				MessagesSystem.Send(this, new UserDataLoadMessage(_userData, isNew));
			}

			return _userData;
		}
	}

	public ISoundController Sounds => _sounds;

	protected override void OnSingletonInit()
	{
		DontDestroyOnLoad(gameObject);

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;

		_userDataSerializer = new UserDataJsonPrefsSerializer();

		_sounds = MonoSingleton<SoundController>.Instance;
		
		MessagesSystem.AddListener<ResourceChangedMessage>(OnResourceChanged);
		MessagesSystem.AddListener<LanguageChangedMessage>(OnLanguageChanged);
		MessagesSystem.AddListener<PurchasesEventMessage>(OnPurchasesEventMessage);
		
		MessagesSystem.Send(this, new GameAppEventMessage(GameAppEventMessage.EventType.AppStart));
	}

	void Start()
	{
		Localization.Language = UserData.Language;
	}

	public bool NoAdsMode()
	{
		#if UNITY_EDITOR
			return false;
		#endif
		
		return UserData.Get(Resource.RemoveAds) > 0;
	}

	public void SaveUserData()
	{
		Debug.Log("[User Data Save]");
		_userDataSerializer.Serialize(UserData);
	}

	public void ResetUserData()
	{
		Debug.Log("[User Data Reset]");
		_userData = new UserData();
		_userDataSerializer.Serialize(UserData);
		MessagesSystem.Send(this, new UserDataLoadMessage(_userData, true));
	}

	public void OpenRateUs()
	{
		MessagesSystem.Send(this, new GameAppEventMessage(GameAppEventMessage.EventType.AppLike));
		Application.OpenURL("market://details?id=" + Application.identifier);
	}

	public void OpenTermsLink()
	{
		Application.OpenURL("https://publisher.example/2048guns/");
	}

	public Texture2D TakeRectScreen(Camera camera, RectTransform rect, int designWidth, int designHeight)
	{
		RenderTexture rt = new RenderTexture(designWidth, designHeight, 24, RenderTextureFormat.ARGB32);
		camera.targetTexture = rt;
		camera.Render();
		RenderTexture.active = rt;

		var cutoffWorldCorners = new Vector3[4];
		rect.GetWorldCorners(cutoffWorldCorners);
		Vector2 lowerleft = camera.WorldToScreenPoint(cutoffWorldCorners[0]);
		Vector2 topright = camera.WorldToScreenPoint(cutoffWorldCorners[2]);
		var screenShotArea = new Rect {min = lowerleft, max = topright};

		Texture2D screenshot = new Texture2D((int) screenShotArea.width, (int) screenShotArea.height, TextureFormat.ARGB32, false);
		screenshot.ReadPixels(screenShotArea, 0, 0);
		screenshot.Apply();

		RenderTexture.active = null;
		camera.targetTexture = null;

		rt.Release();
		Destroy(rt);
		rt = null;

		return screenshot;
	}

	public Coroutine TakeScreenshot(Texture2D texture, RectTransform cutoff)
	{
		return StartCoroutine(TakeScreenShotCoroutine(texture, cutoff));
	}

	IEnumerator TakeScreenShotCoroutine(Texture2D texture, RectTransform cutoff)
	{
		yield return new WaitForEndOfFrame();
	
		var cutoffWorldCorners = new Vector3[4];
		cutoff.GetWorldCorners(cutoffWorldCorners);
		Vector3 lowerleft = Camera.main.WorldToScreenPoint(cutoffWorldCorners[0]);
		Vector3 topright = Camera.main.WorldToScreenPoint(cutoffWorldCorners[2]);
		var screenShotArea = new Rect {min = lowerleft, max = topright};
		texture.Resize((int) screenShotArea.width, (int) screenShotArea.height, TextureFormat.ARGB32, false);
		texture.ReadPixels(screenShotArea, 0, 0);
		texture.Apply();
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus == false)
		{
			SaveUserData();
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			SaveUserData();
			MessagesSystem.Send(this, new GameAppEventMessage(GameAppEventMessage.EventType.AppPause));
		}
	}

	void OnApplicationQuit()
	{
		SaveUserData();
	}

	void OnPurchasesEventMessage(object sender, PurchasesEventMessage msg)
	{
		if (msg.Event == PurchasesEventMessage.EventType.SuccessBuy)
		{
			SaveUserData();
		}
	}

	void OnResourceChanged(object sender, ResourceChangedMessage msg)
	{
		
	}

	void OnLanguageChanged(object sender, LanguageChangedMessage msg)
	{
		UserData.Language = msg.Language;
	}
}
