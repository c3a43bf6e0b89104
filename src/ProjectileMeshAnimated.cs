/*
 * Projectile whose mesh plays a travel animation on spawn and which can hold one other
 * MeshAnimated under an attach point. The attached mesh's former parent is recorded so that
 * detaching, whether from reset or from attaching a different mesh, puts it back. Out-of-bound
 * limits are narrowed by a serialized offset, and the collider can be switched between trigger and
 * solid or turned off.
 */
using UnityEngine;
using DG.Tweening;

public class ProjectileMeshAnimated: ProjectileBase
{
  //Actual mesh to animate
  [SerializeField]
  protected MeshAnimated m_mesh;

  [SerializeField]
  private AnimationControllerSimple m_animation_travel;

  [SerializeField]
  private Transform m_mesh_attach_transform;

  [SerializeField]
  private float m_out_of_bounds_offset;

  //property
  private MeshAnimated m_mesh_attached;
  private Transform m_mesh_attached_parent;  //required to attach and detach to and from mesh_attach_transform

  /* Public Interface */

  public override void on_spawned(ProjectileSpawnPayload payload)
  {
    base.on_spawned(payload);

    if (m_mesh == null)
    {
      return;
    }

    if(m_mesh.Animation == null)
    {
      return;
    }

    if(m_animation_travel == null)
    {
      return;
    }

    // Skipped quietly when the mesh, its Animation or the travel controller is missing; the
    // projectile still spawns.
    m_animation_travel.play_animation(m_mesh.Animation, -1.0f);
  }

  public override void reset()
  {
    //overridden methods
    dettach_mesh();
    // Cleared again here because dettach_mesh returns early without clearing when one of the two
    // is already null.
    m_mesh_attached = null;
    m_mesh_attached_parent = null;

    base.reset();
  }

  #region Collider-Test Extensions

  public void toggle_collider_is_trigger(bool on_off)
  {
    Collider.isTrigger = on_off;
  }

  public void toggle_collider_enable(bool on_off)
  {
    Collider.enabled = on_off;
  }

  #endregion

  /// <summary>
  /// Attaching the mesh already held is a no-op; otherwise any current mesh is first restored to
  /// its own parent.
  /// </summary>
  public void attach_mesh(MeshAnimated mesh_to_attach)
  {
    if(m_mesh_attached == mesh_to_attach)
    {
      return;
    }

    if (!attach_mesh_prep(mesh_to_attach))
    {
      return;
    }

    mesh_to_attach.Transform.SetParent(m_mesh_attach_transform, false);
  }

  /* Overridable Methods */

  protected override void compute_out_of_bound_limits(float offset)
  {
    // The base receives a reduced offset, e.g. 2 with a field of 0.5 becomes 1.5.
    base.compute_out_of_bound_limits(offset - m_out_of_bounds_offset);
  }

  /* Private Helpers */

  private bool attach_mesh_prep(MeshAnimated mesh_to_attach)
  {
    // A mesh with no parent is refused, since detaching needs a parent to return it to.
    if(mesh_to_attach == null || mesh_to_attach.transform.parent == null)
    {
      return false;
    }

    //free up the existing "m_mesh_attached"
    dettach_mesh();

    //setting the references
    m_mesh_attached = mesh_to_attach;
    m_mesh_attached_parent = mesh_to_attach.transform.parent;

    return true;
  }

  private void dettach_mesh()
  {
    //ensuring that both the mesh and its original parent are linked.
    if(m_mesh_attached == null || m_mesh_attached_parent == null)
    {
      return;
    }

    // false keeps the mesh's local position, rotation and scale as they were under the attach
    // point.
    m_mesh_attached.Transform.SetParent(m_mesh_attached_parent, false);

    m_mesh_attached = null;
    m_mesh_attached_parent = null;
  }
}
