/*
 * Child-collider component that forwards Unity's 2D collision and trigger enter and exit messages
 * through C# events, so another script can react to hits on this part. Each message is dropped
 * when nothing is subscribed.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ProjectileSubPart : MonoBehaviour
{
  public event Action<Collision2D> on_collision_enter;
  public event Action<Collider2D> on_trigger_enter;

  public event Action<Collision2D> on_collision_exit;
  public event Action<Collider2D> on_trigger_exit;

  private void OnCollisionEnter2D(Collision2D other_collider)
  {
    if(this.on_collision_enter != null)
    {
      this.on_collision_enter(other_collider);
    }
  }

  private void OnTriggerEnter2D(Collider2D other_collider)
  {
    if(this.on_trigger_enter != null)
    {
      this.on_trigger_enter(other_collider);
    }
  }

  private void OnCollisionExit2D(Collision2D other_collider)
  {
    if(this.on_collision_exit != null)
    {
      this.on_collision_exit(other_collider);
    }
  }

  private void OnTriggerExit2D(Collider2D other_collider)
  {
    if(this.on_trigger_exit != null)
    {
      this.on_trigger_exit(other_collider);
    }
  }
}
