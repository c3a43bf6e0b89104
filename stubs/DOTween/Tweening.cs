// Placeholder for the tween library's namespace DG.Tweening: the Projectile* files of src/ have
// `using DG.Tweening;` but call nothing from it, so the namespace only has to exist; this internal
// type is all it holds.
namespace DG.Tweening {
	internal static class NamespacePlaceholder { }
}
