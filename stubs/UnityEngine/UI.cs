// Placeholder for the engine's UnityEngine.UI namespace: src/Main.cs has `using UnityEngine.UI;` but
// uses nothing from it, so the namespace only has to exist; this internal type is all it holds.
namespace UnityEngine.UI {
	internal static class NamespacePlaceholder { }
}
