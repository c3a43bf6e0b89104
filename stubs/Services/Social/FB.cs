// Stand-in for the Facebook SDK's FB class: the app id comes from the SDK's settings, and this
// build has no Facebook settings, so it is empty.
namespace Facebook.Unity {
	public static class FB {
		public static string AppId { get; private set; } = string.Empty;
	}
}
