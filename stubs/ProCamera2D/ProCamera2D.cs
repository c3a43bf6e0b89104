// Placeholder for the camera package's namespace Com.LuisPedroFonseca.ProCamera2D: src/ProjectileManager.cs
// has `using Com.LuisPedroFonseca.ProCamera2D;` but calls nothing from it, so the namespace only has
// to exist; this internal type is all it holds.
namespace Com.LuisPedroFonseca.ProCamera2D {
	internal static class NamespacePlaceholder { }
}
