// Stand-in for the game engine's Camera: an orthographic view that keeps its settings and draws nothing.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float depth;
		public float orthographicSize = 5f;
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera tagged "MainCamera", as in the engine.</summary>
		public static Camera main {
			get {
				foreach (var c in allCameras) { if (c.CompareTag("MainCamera")) { return c; } }
				return null;
			}
		}

		/// <summary>The enabled cameras of active objects.</summary>
		public static Camera[] allCameras {
			get {
				var list = new List<Camera>();
				foreach (var c in Object.FindObjectsOfType<Camera>()) { if (c.enabled) { list.Add(c); } }
				return list.ToArray();
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		/// <summary>Screen pixels to world: the view is orthographicSize high each side of the camera's position; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float half_h = orthographicSize, half_w = orthographicSize * pixelWidth / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / pixelWidth * 2f - 1f) * half_w, c.y + (p.y / pixelHeight * 2f - 1f) * half_h, c.z + p.z);
		}

		/// <summary>World to screen pixels, the inverse of ScreenToWorldPoint.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p) {
			float half_h = orthographicSize, half_w = orthographicSize * pixelWidth / pixelHeight;
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / half_w + 1f) * 0.5f * pixelWidth, ((p.y - c.y) / half_h + 1f) * 0.5f * pixelHeight, p.z - c.z);
		}

		/// <summary>Draws the camera's view into its target: nothing is drawn here.</summary>
		public void Render() { }
	}
}
