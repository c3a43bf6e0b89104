/*
 * Pooled projectile that falls diagonally onto one grid cell, deals one point of impact damage to
 * any object there, shakes the camera and returns itself to the pool. spawn places it up and to
 * the right of the target, starts the fall coroutine and returns the fall time. The static
 * NumActiveMeteors goes up in spawn and down when the fall ends or the level is quit, so other
 * code can wait for all meteors to land.
 */
using UnityEngine;
using System.Collections;

public class PowerUpMeteor : MonoBehaviour, IPoolResource {
	[SerializeField] private float m_camera_shake_intensity;
	[SerializeField] private float m_camera_shake_duration;
	
	private Transform m_transform;

	public int ResourceID { get; set; }

	public static int NumActiveMeteors { get; private set; }

	/// <summary>
	/// A zero or negative speed or a missing cell sends it straight back to the pool and returns 0,
	/// which callers read as no meteor.
	/// </summary>
	public float spawn(Cell target_cell, float speed) {
		if (speed <= 0 || target_cell == null) {
			MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
			return 0;
		}

		// The smaller of the screen's top-right world x and y is used as both offsets, so the fall
		// runs at 45 degrees.
		Vector3 max_view_position = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth, Camera.main.pixelHeight));
		float max_position = Mathf.Min(max_view_position.x, max_view_position.y);
		
		Vector3 start_position = target_cell.Position + new Vector3(max_position, max_position, m_transform.position.z);
		m_transform.position = start_position;

		// Fall time is distance over speed; e.g. 10 units at speed 5 takes 2 seconds.
		float time_of_fall = Vector3.Distance(m_transform.position, target_cell.Position) / speed;
		
		gameObject.SetActive(true);
		
		StartCoroutine(fall_to_target_coroutine(target_cell, time_of_fall));
		
		++NumActiveMeteors;
		
		return time_of_fall;
	}

	private IEnumerator fall_to_target_coroutine(Cell target_cell, float duration) {
		Vector3 target_position = target_cell.Position;
		target_position.z = m_transform.position.z;
		
		yield return StartCoroutine(GameHelper.lerp_position_coroutine(m_transform, m_transform.position, target_position, duration));

		// Deactivated and pooled before the damage step; m_transform.position still holds the
		// landing point for the impact effect.
		gameObject.SetActive(false);
		
		MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectImpactType.Meteor, m_transform.position);
		
		if (target_cell.WorldObject != null) {
			DamageEventData damage_event_data = new DamageEventData {
				Culprit = this,
				DamageType = DamageType.Impact,
				Amount = 1
			};
			
			target_cell.WorldObject.apply_damage(damage_event_data);
		}
		
		MonoBehaviourSingleton<CameraShaker>.Instance.shake(m_camera_shake_intensity, m_camera_shake_duration);
		
		--NumActiveMeteors;
	}

	/// <summary>
	/// Only an active meteor is still counted, so the counter is lowered only in that case.
	/// </summary>
	private void on_level_quit_event(LevelQuitSource source) {
		StopAllCoroutines();
		
		if (gameObject.activeSelf) {
			--NumActiveMeteors;
			
			gameObject.SetActive(false);
			
			MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
		}
	}

	private void OnDestroy() {
		LevelManager.on_level_quit_event -= on_level_quit_event;
	}

	private void Awake() {
		m_transform = transform;
		LevelManager.on_level_quit_event += on_level_quit_event;
	}
}
