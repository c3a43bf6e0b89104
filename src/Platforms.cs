using UnityEngine;

/// <summary>
/// Which device and store the game runs on, read from the engine's Application.platform on every
/// call. Amazon builds are Android builds made with the AMAZON symbol defined.
/// </summary>
public static class Platforms {
#if AMAZON
	private const bool IS_AMAZON_BUILD = true;
#else
	private const bool IS_AMAZON_BUILD = false;
#endif

	public static Platform platform {
		get {
			switch (Application.platform) {
				case RuntimePlatform.IPhonePlayer: return Platform.iOS;
				case RuntimePlatform.Android: return Platform.Android;
				default: return Platform.Other;
			}
		}
	}

	public static bool IsiOS { get { return platform == Platform.iOS; } }

	/// <summary>
	/// True only on an Android device running a build for the Amazon store.
	/// </summary>
	public static bool IsAmazon { get { return platform == Platform.Android && IS_AMAZON_BUILD; } }
}
