// Stand-in for the engine's standard-assets image-effect base PostEffectsBase (in the game's copy,
// global and with snake_case members): an effect checks that the device can run it and makes the
// material for its shader; nothing is drawn.
using UnityEngine;

public abstract class PostEffectsBase : MonoBehaviour {
	/// <summary>Whether the effect can run; cleared when a check fails.</summary>
	protected bool is_supported = true;

	/// <summary>Checks the effect's shader and material; true when the effect can run.</summary>
	protected abstract bool check_resources();

	/// <summary>Starts a check: the stand-in device runs image effects, with or without a depth texture.</summary>
	protected void check_support(bool needs_depth) {
		is_supported = true;
	}

	/// <summary>The material to draw with the shader: the given one when it already uses the shader,
	/// else a new one; null, and the effect unsupported, when there is no usable shader.</summary>
	protected Material check_shader_and_create_material(Shader shader, Material material) {
		if (shader == null) {
			Debug.LogError("Missing shader in " + ToString());
			enabled = false;
			is_supported = false;
			return null;
		}
		if (material != null && material.shader == shader && shader.isSupported) { return material; }
		if (!shader.isSupported) {
			enabled = false;
			is_supported = false;
			return null;
		}
		return new Material(shader);
	}

	/// <summary>Tells that the effect turned itself off because the device cannot run it.</summary>
	protected void report_auto_disable() {
		Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
	}
}
