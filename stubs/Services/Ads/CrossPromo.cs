// Stand-in for the cross-promotion service. Its configuration (the promoted package, the list of
// packages, the image and market addresses) and its images come from the cross-promo server,
// which is not there: setup finds nothing, so every text stays empty, no image is loaded (the
// game then hides the promotion) and no address is called. Download and decline report on the
// promoted package as the service does.
using System;
using UnityEngine;

public static class CrossPromo {
	/// <summary>The cross-promo server's address: none here.</summary>
	public const string ROOT_URL = "";

	public static event Action<string> on_cross_promo_download_event;
	public static event Action<string> on_cross_promo_decline_event;
	public static event Action<string> on_cross_promo_installed_event;

	public static string GameName { get; private set; } = string.Empty;
	public static string PackageName { get; private set; } = string.Empty;
	public static string[] PackageNameList { get; private set; } = new string[0];
	public static string ButtonURL { get; private set; } = string.Empty;
	public static string PopupURL { get; private set; } = string.Empty;
	public static string MarketFilename { get; private set; } = string.Empty;
	public static string MarketURL { get; private set; } = string.Empty;
	public static Texture2D ButtonTexture { get; private set; }
	public static Texture2D PopupTexture { get; private set; }

	/// <summary>Asks the server for the configuration; with no server there is nothing to promote.</summary>
	public static void setup() {
		PackageName = string.Empty;
		PackageNameList = new string[0];
		ButtonTexture = null;
		PopupTexture = null;
	}

	public static void download() {
		if (!string.IsNullOrEmpty(MarketURL)) { Application.OpenURL(MarketURL); }
		on_cross_promo_download_event?.Invoke(PackageName);
	}

	public static void decline() { on_cross_promo_decline_event?.Invoke(PackageName); }
}
