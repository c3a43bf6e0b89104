/// <summary>
/// Explodes when destroyed. It calls apply_explosive_damage on the cells that
/// LevelCells.operate_on_cells visits around its own cell with a range of 1. Occupied cells that
/// share its row or column take 2 damage and the others take 1. Neighbouring explosives are doomed
/// instead of damaged, which lets a blast travel through a chain of them.
/// </summary>
public class WorldObjectExplosive : WorldObjectActive
{
    //------------------------------------------------------------
    //--------------------  non-serialized fields ----------------
    //------------------------------------------------------------

    private Cell m_zombie_cell = null;

    //------------------------------------------------------------
    //--------------------  properties  --------------------------
    //------------------------------------------------------------

    public override WorldObjectType WorldObjectType { get { return WorldObjectType.Explosive; } }

    //------------------------------------------------------------
    //-------------------  protected/private methods  ------------
    //------------------------------------------------------------

    protected override void on_activate()
    {
        // The centre cell is kept in a field so the callback can compare rows and columns against
        // it.
        m_zombie_cell = LevelCells.get_cell(Position);

        LevelCells.operate_on_cells(m_zombie_cell, 1, apply_explosive_damage);
    }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        // Any death sets off the explosion, whatever the damage type.
        activate();
    }

    private void apply_explosive_damage(Cell cell)
    {
        // Empty cells and the explosive's own cell are skipped.
        if(cell.WorldObject == null || cell.WorldObject == this) { return; }

        // For example, a neighbour in the same row takes 2 damage and a diagonal neighbour takes
        // 1; the direction points from the explosive to the cell.
        DamageEventData damage_data = new DamageEventData()
            {
                Culprit = this,
                DamageType = DamageType.Explosive,
                Amount = ((cell.Column == m_zombie_cell.Column || cell.Row == m_zombie_cell.Row) ? 2 : 1),
                Direction = cell.Position - Position,
                Normal = UnityEngine.Vector2.zero,
                ContactPoint = cell.Position
            };

        // Other explosives are handed to WorldObjectManager to be doomed instead of receiving the
        // damage built above.
        if(cell.WorldObject.WorldObjectType == WorldObjectType.Explosive)
        {
            WorldObjectManager.Instance.doom_world_object(cell.WorldObject, DamageType.Explosive);
        }
        else
        {
            cell.WorldObject.apply_damage(damage_data);
        }
    }
}
