// Stand-in for the ad framework's internal interstitial adapter: the local ad "network" that
// serves the game's own popups. Each placement has a waterfall, a comma-separated list of
// InternalInterstitial identifiers tried in order; the first that can show is served. The
// interstitials are the game's InternalInterstitial subclasses, one instance of each.
using System;
using System.Collections.Generic;
using System.Reflection;

public static class InternalInterstitialAdapter {
	internal const string PROVIDER_NAME = "InternalInterstitialAdapter";

	static readonly Dictionary<string, List<string>> s_waterfalls = new Dictionary<string, List<string>>();
	static Dictionary<string, InternalInterstitial> s_interstitials;

	public static void add_placement(string placement, string waterfall) {
		var identifiers = new List<string>();
		foreach (string part in (waterfall ?? string.Empty).Split(',')) {
			string identifier = part.Trim();
			if (identifier.Length > 0) { identifiers.Add(identifier); }
		}
		s_waterfalls[placement] = identifiers;
	}

	/// <summary>The first interstitial of the placement's waterfall that can show now, or null.</summary>
	internal static InternalInterstitial find(string placement) {
		List<string> waterfall;
		if (placement == null || !s_waterfalls.TryGetValue(placement, out waterfall)) { return null; }
		foreach (string identifier in waterfall) {
			InternalInterstitial interstitial;
			if (interstitials().TryGetValue(identifier, out interstitial) && interstitial.can_show()) { return interstitial; }
		}
		return null;
	}

	internal static void on_dismissed(InternalInterstitial interstitial) { AdSystem.on_internal_dismissed(interstitial); }

	static Dictionary<string, InternalInterstitial> interstitials() {
		if (s_interstitials != null) { return s_interstitials; }
		s_interstitials = new Dictionary<string, InternalInterstitial>();
		foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (Type type in types) {
				if (type == null || type.IsAbstract || !typeof(InternalInterstitial).IsAssignableFrom(type)) { continue; }
				if (type.GetConstructor(Type.EmptyTypes) == null) { continue; }
				var interstitial = (InternalInterstitial)Activator.CreateInstance(type);
				s_interstitials[interstitial.Identifier] = interstitial;
			}
		}
		return s_interstitials;
	}
}
