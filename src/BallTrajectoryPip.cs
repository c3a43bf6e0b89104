/*
 * Moves one marker of the aim preview along the path in a loop. init gives it a starting time
 * offset on the path, set_values hands it the points, loop duration, fade window and color, and
 * Update advances it each frame and sets its alpha from where it is on the path.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallTrajectoryPip : MonoBehaviour
{
    [SerializeField] SpriteRenderer m_sprite_renderer;

    PathBaseSimple m_path;
    Transform m_transform;

    float m_fade_percent_start;
    float m_fade_percent_end;

    public void init(float inital_time)
    {
        if (m_transform == null)
        {
            m_transform = transform;
        }

        // A linear, uniform-speed path that wraps back to its start after each loop.
        m_path = new PathBaseSimple(PathType.LinearUniform, WrapMode.Loop);
        m_path.set_time(inital_time);
    }

    public void set_values(List<Vector3> points, float duration, float fade_percent_start, float fade_percent_end, Color color)
    {
        m_fade_percent_start = fade_percent_start;
        m_fade_percent_end = fade_percent_end;
        // Setting new points also returns the current position, so the pip moves onto the new path
        // at once.
        m_transform.position = m_path.set_points(points, duration);
        m_sprite_renderer.color = color;
    }

    void Update()
    {
        if (m_path == null)
        {
            return;
        }
        
        m_transform.position = m_path.update(Time.deltaTime);

        if (m_sprite_renderer != null)
        {
            float fade = 1f;

            // Alpha stays 1 before the fade window, falls as 1 - t squared inside it and is 0 at
            // or past its end. With a window of 0.3 to 0.5, RawT 0.4 gives t 0.5 and alpha 0.75.
            if (m_path.RawT >= m_fade_percent_end)
            {
                fade = 0f;
            }

            else if (m_path.RawT > m_fade_percent_start)
            {
                float lerp = Mathf.Clamp01((m_path.RawT - m_fade_percent_start) / (m_fade_percent_end - m_fade_percent_start));
                fade = 1f - lerp * lerp;
            }

            // Only alpha changes here; the color comes from set_values.
            m_sprite_renderer.color = new Color(m_sprite_renderer.color.r, m_sprite_renderer.color.g, m_sprite_renderer.color.b, fade);
        }
    }
}
