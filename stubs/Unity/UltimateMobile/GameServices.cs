// Stand-in for Ultimate Mobile / Android Native / IOS Native sign-in, push, locale and picker classes: each succeeds at once with a local identity from the device id.
using System;
using UnityEngine;

public enum UM_ConnectionState { CONNECTED, DISCONNECTED }

public class GK_Player
{
    public string Alias { get; internal set; }
}

public class UM_Player
{
    public string PlayerId { get; internal set; }
    public string Name { get; internal set; }
    public GK_Player GameCenterPlayer { get; internal set; }
}

// The local identity every sign-in service reports.
static class LocalIdentity
{
    internal static string DeviceId => SystemInfo.deviceUniqueIdentifier;
    internal static string PlayerId => "gp-" + DeviceId;
    internal static string Name => "Player " + (DeviceId.Length > 6 ? DeviceId.Substring(0, 6) : DeviceId);
}

public class UM_GameServiceManager
{
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static UM_GameServiceManager Instance { get; } = new UM_GameServiceManager();

    public UM_ConnectionState ConnectionSate { get; private set; } = UM_ConnectionState.DISCONNECTED;
    public UM_Player Player { get; private set; }

    public void Connect()
    {
        Player = new UM_Player { PlayerId = LocalIdentity.PlayerId, Name = LocalIdentity.Name, GameCenterPlayer = new GK_Player { Alias = LocalIdentity.Name } };
        ConnectionSate = UM_ConnectionState.CONNECTED;
        OnPlayerConnected?.Invoke();
    }

    public void Disconnect()
    {
        Player = null;
        ConnectionSate = UM_ConnectionState.DISCONNECTED;
        OnPlayerDisconnected?.Invoke();
    }
}

public class GooglePlayManager
{
    public static event Action<string> ActionOAuthTokenLoaded;
    public static GooglePlayManager Instance { get; } = new GooglePlayManager();

    public string currentAccount => LocalIdentity.PlayerId + "@local";
    public string loadedAuthToken { get; private set; }

    public void LoadToken()
    {
        loadedAuthToken = "gptoken-" + LocalIdentity.DeviceId;
        ActionOAuthTokenLoaded?.Invoke(loadedAuthToken);
    }
}

public class GooglePlayConnectionResult
{
    public int code;
    public bool IsSuccess => code == 0;
}

public class GooglePlusAPI
{
    public static GooglePlusAPI Instance { get; } = new GooglePlusAPI();
    public void ClearDefaultAccount() { }
}

public static class GameCenterManager
{
    public static bool IsInitialized => UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED;
}

public class GoogleCloudMessageService
{
    public static GoogleCloudMessageService Instance { get; } = new GoogleCloudMessageService();
    public string registrationId { get; private set; }
    public void RgisterDevice() => registrationId = "gcm-" + LocalIdentity.DeviceId;
}

public class UM_PushRegistrationResult
{
    public bool IsSucceeded { get; internal set; }
    public string deviceId { get; internal set; }
}

public class UM_NotificationController
{
    public static event Action<UM_PushRegistrationResult> OnPushIdLoadResult;
    public static UM_NotificationController Instance { get; } = new UM_NotificationController();

    public void RetrieveDevicePushId() =>
        OnPushIdLoadResult?.Invoke(new UM_PushRegistrationResult { IsSucceeded = true, deviceId = "push-" + LocalIdentity.DeviceId });
}

public class AN_Locale
{
    public string LanguageCode { get; internal set; }
}

public class AndroidNativeUtility
{
    public static event Action<AN_Locale> LocaleInfoLoaded;
    public static AndroidNativeUtility Instance { get; } = new AndroidNativeUtility();

    /// <summary>
    /// The language is always "en" here, where the real call reports the device's locale.
    /// </summary>
    public void LoadLocaleInfo() => LocaleInfoLoaded?.Invoke(new AN_Locale { LanguageCode = "en" });
}

public class UM_ImagePickResult
{
    public bool IsSucceeded { get; internal set; }
    public Texture2D image { get; internal set; }
}

// The gallery picker: the gallery here holds one blank picture, and a pick returns it.
public class UM_Camera : SA.Common.Pattern.Singleton<UM_Camera>
{
    public event Action<UM_ImagePickResult> OnImagePicked;

    public void GetImageFromGallery() => OnImagePicked?.Invoke(new UM_ImagePickResult { IsSucceeded = true, image = new Texture2D(1, 1) });
}

public class GoogleMobileAdSettings
{
    public static GoogleMobileAdSettings Instance { get; } = new GoogleMobileAdSettings();
    public string Android_BannersUnitId = "local-android-banner";
    public string IOS_BannersUnitId = "local-ios-banner";
    public string Android_InterstitialUnitId = "local-android-interstitial";
    public string IOS_InterstitialUnitId = "local-ios-interstitial";
}
