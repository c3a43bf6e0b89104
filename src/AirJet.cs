/*
 * Pushes any Ball that stays inside this object's BoxCollider2D trigger by Force scaled by the
 * frame time. resize stretches that trigger out from the object in one direction, range tiles of
 * 0.75 units long. Awake caches the collider, so resize can only work after Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirJet : MonoBehaviour 
{
  public Vector2 Force
  {
    get;
    set;
  }

  private BoxCollider2D m_air_jet_trigger;
  /// <summary>
  /// Balls already found in the trigger, matched by collider on later contacts so GetComponent is
  /// not called again for them; reset empties it.
  /// </summary>
  private List<Ball> m_balls = new List<Ball>(4);

  public void reset()
  {
    m_balls.Clear();
  }

  /// <summary>
  /// The box is range tiles long, and its offset puts its near end half a tile from the object's
  /// center. Range 4 Down gives size (0.75, 3) and offset y -(5)*0.75*0.5 = -1.875, so it spans y
  /// -0.375 to -3.375. Direction values not listed leave the trigger unchanged.
  /// </summary>
  public void resize(WorldObjectDirection direction, 
                     int range)
  {
    switch (direction)
    {
      case WorldObjectDirection.Down:
        m_air_jet_trigger.size = 
          new Vector2(0.75f, 
                      range * 0.75f);
        m_air_jet_trigger.offset = 
          new Vector2(0.0f, 
                      -(range + 1.0f) * 0.75f * 0.5f);
        break;

      case WorldObjectDirection.Left:
        m_air_jet_trigger.size = 
          new Vector2(range * 0.75f, 
                      0.75f);
        m_air_jet_trigger.offset = 
          new Vector2(-(range + 1.0f) * 0.75f * 0.5f,
                      0.0f);
        break;

      case WorldObjectDirection.Right:
        m_air_jet_trigger.size = 
          new Vector2(range * 0.75f, 
                      0.75f);
        m_air_jet_trigger.offset = 
          new Vector2((range + 1.0f) * 0.75f * 0.5f,
                      0.0f);
        break;

      case WorldObjectDirection.Up:
        m_air_jet_trigger.size = 
          new Vector2(0.75f, 
                      range * 0.75f);
        m_air_jet_trigger.offset =
          new Vector2(0.0f,
                      (range + 1.0f) * 0.75f * 0.5f);
        break;
    }
  }

  private void OnTriggerStay2D(Collider2D other)
  {
    Ball ball = m_balls.Find(
      delegate(Ball b)
      {
        return b.Collider == other;
      }
      );

    // Colliders without a Ball are ignored and never cached, so they repeat the GetComponent
    // lookup on every stay.
    if (ball == null)
    {
      ball = other.GetComponent<Ball>();

      if (ball == null)
      {
        return;
      }

      m_balls.Add(ball);
    }

    // Force (0, 10) with a 0.02 step adds an impulse of (0, 0.2) per call.
    Vector2 p = Force * Time.deltaTime;
    ball.add_impulse(p);
  }

  private void Awake()
  {
    m_air_jet_trigger = GetComponent<BoxCollider2D>();
  }
}
