using UnityEngine;

/// <summary>
/// Small vector and number helpers.
/// </summary>
public static class MathHelper {
	/// <summary>The direction mirrored off a surface with the given normal (the normal need not be unit length).</summary>
	public static Vector2 reflect(Vector2 direction, Vector2 normal) {
		return Vector2.Reflect(direction, normal.normalized);
	}

	/// <summary>Turns the transform about the z axis so that its x axis points along the direction in the plane.</summary>
	public static void face_direction(Transform transform, Vector3 direction) {
		if (direction.x == 0f && direction.y == 0f) { return; }
		float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(0f, 0f, angle);
	}

	/// <summary>Moves the position by a random amount of up to the range on each axis, either way.</summary>
	public static void jitter(ref Vector3 position, Vector3 range) {
		position.x += Random.Range(-range.x, range.x);
		position.y += Random.Range(-range.y, range.y);
		position.z += Random.Range(-range.z, range.z);
	}

	/// <summary>The value rounded to the nearest multiple of the step; a step of zero or less rounds to a whole number.</summary>
	public static int round_to_multiple(float value, int multiple) {
		if (multiple <= 0) { return Mathf.RoundToInt(value); }
		return Mathf.RoundToInt(value / multiple) * multiple;
	}
}
