using UnityEngine;

/// <summary>
/// Corrections to the contacts the physics queries report.
/// </summary>
public static class CollisionHelper {
	/// <summary>
	/// The normal of the face of a world object's box that a cast circle reached. A circle meeting a box
	/// near a corner, or on the seam between two neighbouring boxes, reports a slanted normal; the face is
	/// the side of the box the circle's centre lies farthest beyond. When the centre is as far beyond both,
	/// it is the face the direction runs into. A hit on anything but a world object keeps its normal.
	/// </summary>
	public static Vector2 fix_world_object_normal(Component hit_object, RaycastHit2D hit_info, Vector2 direction) {
		if (hit_object == null || hit_info.collider == null) { return hit_info.normal; }

		Bounds bounds = hit_info.collider.bounds;
		Vector2 offset = hit_info.centroid - (Vector2)bounds.center;
		float beyond_x = Mathf.Abs(offset.x) - bounds.extents.x;
		float beyond_y = Mathf.Abs(offset.y) - bounds.extents.y;

		if (beyond_x > beyond_y) { return new Vector2(Mathf.Sign(offset.x), 0f); }
		if (beyond_y > beyond_x) { return new Vector2(0f, Mathf.Sign(offset.y)); }
		if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) { return new Vector2(-Mathf.Sign(direction.x), 0f); }
		return new Vector2(0f, -Mathf.Sign(direction.y));
	}
}
