/*
 * Holds the level editor's brush settings (object type, kingdom, footprint, vitality and mode),
 * decides whether the brush may be placed on the cell under the mouse, and draws the editor grid
 * and previews as scene gizmos. The brush resource and the active cell are cached lazily and
 * recomputed only after clear_actives nulls them, and IsPlacementValid is refreshed whenever the
 * cell is. In Enemy mode, placing means extending the selected enemy's patrol path, which must run
 * along a single row or column from its last point. Outside the editor, or without a child
 * LevelBase, the object switches itself off in Awake.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public class LevelEditorCanvas : MonoBehaviourSingleton<LevelEditorCanvas>
{
    [SerializeField]
    private Transform m_temp_object_container;
    [SerializeField]
    private Transform m_temp_manager_container;

    [SerializeField]
    private WorldObjectType m_world_object_type;
    [SerializeField]
    private KingdomType m_kingdom_type = KingdomType.Invalid;
    [SerializeField]
    private Footprint m_footprint = Footprint.Invalid;
    [SerializeField]
    private Vitality m_vitality = Vitality.One;
    [SerializeField]
    private bool m_maintain_focus;
    [SerializeField]
    private LevelEditorMode m_editor_mode = LevelEditorMode.Design;

    /// <summary>
    /// Cached resource for the current object type and footprint. A null result is not cached, so
    /// Brush fetches again on every read until a resource exists.
    /// </summary>
    private ResourceID m_active_brush;
    private Cell m_active_cell;

    private WorldObjectEnemy m_selected_enemy;
    /// <summary>
    /// Grid column and row of the selected enemy, taken when SelectedEnemy is set. It is the start
    /// of the first patrol segment.
    /// </summary>
    private IntVector2 m_selected_enemy_coords;

    /// <summary>
    /// Keeps the result computed for the cached cell. It changes only when ActiveCell resolves a
    /// new cell after clear_actives.
    /// </summary>
    public bool IsPlacementValid { get; private set; }

    public Cell ActiveCell { get { if (m_active_cell == null) { m_active_cell = LevelCells.get_cell_under_mouse(); IsPlacementValid = is_placement_valid(m_active_cell); } return m_active_cell; } }

    public KingdomType KingdomType { get { return m_kingdom_type; } set { m_kingdom_type = value; } }

    /// <summary>
    /// Values at or beyond MAX_ITEM_TYPES, or Invalid, fall back to Brick.
    /// </summary>
    public WorldObjectType WorldObjectType { get { return m_world_object_type; } set { m_world_object_type = value; if (m_world_object_type >= WorldObjectType.MAX_ITEM_TYPES || m_world_object_type == WorldObjectType.Invalid) { m_world_object_type = WorldObjectType.Brick; } } }

    /// <summary>
    /// Invalid falls back to _1x1.
    /// </summary>
    public Footprint Footprint { get { return m_footprint; } set { m_footprint = value; if (m_footprint == Footprint.Invalid) { m_footprint = Footprint._1x1; } } }

    /// <summary>
    /// VariantA and VariantB are resolved through a tuning value keyed
    /// "&lt;type&gt;.&lt;variant&gt;". For example, a Brick with VariantA looks up
    /// "Brick.VariantA", and the returned int is cast back to Vitality. Every other value is
    /// returned as stored.
    /// </summary>
    public Vitality Vitality { get { if (m_vitality == Vitality.VariantA || m_vitality == Vitality.VariantB) { int vitality = ABVariables.get_object_vitality(m_world_object_type.ToString() + "." + m_vitality.ToString()); return (Vitality)vitality; } return m_vitality; } }

    /// <summary>
    /// Exposes the stored value unresolved, which is what the visual definition lookups use.
    /// </summary>
    public Vitality VitalityVariant { set { m_vitality = value; } get { return m_vitality; } }

    public ResourceID Brush { get { if (m_active_brush == null) { m_active_brush = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_id(m_world_object_type, m_footprint); } return m_active_brush; } }

    public Transform WorldObjectContainer { get { return m_temp_object_container; } }

    public Transform ManagerContainer { get { return m_temp_manager_container; } }

    public bool MaintainFocus { get { return m_maintain_focus; } set { m_maintain_focus = value; } }

    public LevelEditorMode LevelEditorMode { get { return m_editor_mode; } set { m_editor_mode = value; } }

    public WorldObjectEnemy SelectedEnemy
	{
		get
		{
			return m_selected_enemy;
		}
		set
		{
			m_selected_enemy = value;

			if (m_selected_enemy == null)
			{
				m_selected_enemy_coords = null;
			}
			else
			{
				// The cell containing the enemy's world position supplies the stored coordinates.
				Cell cell = LevelCells.get_cell(m_selected_enemy.transform.position);
				m_selected_enemy_coords = new IntVector2(cell.Column, cell.Row);
			}
		}
	}

    /// <summary>
    /// Forces ActiveCell, IsPlacementValid and Brush to be recomputed on their next read.
    /// </summary>
    public void clear_actives()
    {
        m_active_brush = null;
        m_active_cell = null;
    }

    /// <summary>
    /// Steps the footprint one enum value at a time in the chosen direction until the current
    /// object type has a resource for it. If the walk reaches 0 or MAX_FLAGS first, the old
    /// footprint is restored. For example, with resources only at values 2 and 5 and the footprint
    /// at 2, stepping up tries 3 and 4, then stops on 5. Stepping down tries 1 and 0, then returns
    /// to 2.
    /// </summary>
    public void change_footprint(bool down)
    {
        Footprint old_footprint = m_footprint;
        var resource_ids = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_ids(m_world_object_type);

        do
        {
            m_footprint += down ? -1 : +1;

            if (resource_ids.ContainsKey(m_footprint))
            {
                return;
            }
        }
        while (m_footprint > 0 && m_footprint < Footprint.MAX_FLAGS);

        m_footprint = old_footprint;
    }

    /// <summary>
    /// Moves vitality one step, kept within Invalid + 1 through MAX_FLAGS - 1, with no wrap-around.
    /// </summary>
    public void change_vitality(bool down)
    {
        if (down)
        {
            if (m_vitality > Vitality.Invalid + 1)
            {
                m_vitality += -1;
            }
        }
        else
        {
            if (m_vitality < Vitality.MAX_FLAGS - 1)
            {
                m_vitality += +1;
            }
        }
    }

    /// <summary>
    /// Rejects a null cell, or any cell when the current brush settings have no visual definition.
    /// In Enemy mode the cell must extend the selected enemy's path in a straight line. In other
    /// modes the footprint must fit and the anchor cell must hold no object.
    /// </summary>
    public bool is_placement_valid(Cell cell)
    {
        if (cell == null)
        {
            return false;
        }

        if (!has_visual_definition())
        {
            return false;
        }

        if (LevelEditorMode == LevelEditorMode.Enemy)
        {
            if (SelectedEnemy == null)
            {
                return false;
            }

            int num_waypoints = SelectedEnemy.Waypoints.Count;
            // A new segment starts from the last waypoint, or from the enemy itself when it has
            // none.
            IntVector2 start_coords = num_waypoints > 0 ? SelectedEnemy.Waypoints[num_waypoints - 1] : m_selected_enemy_coords;
            IntVector2 end_coords = new IntVector2(cell.Column, cell.Row);

            // Rejects diagonals. From (2,3), the cell (5,3) shares the row and passes, while (5,4)
            // changes both coordinates and fails.
            if (end_coords.X != start_coords.X && end_coords.Y != start_coords.Y)
            {
                return false;
            }

            Cell root_cell = LevelCells.get_root_cell(start_coords, end_coords);
            // The span is passed as distances, so (2,3) to (5,3) gives 3 columns and 0 rows.
            int columns_from_origin = Mathf.Abs(end_coords.X - start_coords.X);
            int rows_from_origin = Mathf.Abs(end_coords.Y - start_coords.Y);

            return LevelCells.is_space_available(root_cell, SelectedEnemy, columns_from_origin, rows_from_origin);
        }

        return LevelCells.is_space_available(cell, m_footprint) == CellAvailability.Available && cell.WorldObject == null;
    }

    public bool has_visual_definition()
    {
        // Passes the raw VitalityVariant, so VariantA and VariantB are looked up as variants
        // rather than as resolved values.
        return MonoBehaviourSingleton<KingdomManager>.Instance.has_visual_definition(m_kingdom_type, m_world_object_type, m_footprint, VitalityVariant);
    }

    /// <summary>
    /// Keeps the current vitality if it already has a visual definition. Otherwise it tries each
    /// Vitality value in the order Enum.GetValues returns them and stops at the first match. It
    /// falls back to Invulnerable when none matches.
    /// </summary>
    public void find_first_available_resource()
    {
        if (has_visual_definition())
        {
            return;
        }

        foreach (Vitality vitality in Enum.GetValues(typeof(Vitality)))
        {
            m_vitality = vitality;

            if (has_visual_definition())
            {
                return;
            }
        }

        m_vitality = Vitality.Invulnerable;
    }

    /// <summary>
    /// Unity calls this while the object is selected in the editor. It draws the whole level grid,
    /// then magenta blocks over dynamic objects in Design mode. Last it draws either the selected
    /// enemy and its patrol path, or the brush footprint at the active cell.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Color draw_color = LevelEditorMode == LevelEditorMode.Art ? Color.cyan : Color.white;
        draw_grid(draw_color, LevelCells.get_cell(0, 0).Position, LevelCells.NUM_COLUMNS, LevelCells.NUM_ROWS);

        if (Brush == null)
        {
            change_footprint(true);
        }

        if (LevelEditorMode == LevelEditorMode.Design)
        {
            LevelCells.operate_on_cells(0, LevelCells.NUM_COLUMNS - 1, 0, LevelCells.NUM_ROWS - 1, draw_dynamic_cell);
        }

        if (Brush == null || ActiveCell == null)
        {
            return;
        }

        if (LevelEditorMode == LevelEditorMode.Enemy)
        {
            if (SelectedEnemy != null)
            {
                Gizmos.color = Color.green;
                // Position is treated as the centre of the enemy's first cell, as in draw_grid.
                // Adding half of (columns - 1, rows - 1) cells moves to the centre of the whole
                // block, so a 2x1 enemy shifts half a cell right.
                Vector3 position = (SelectedEnemy.Position + new Vector3(SelectedEnemy.NumColumns - 1, SelectedEnemy.NumRows - 1) * LevelCells.CELL_SIZE * 0.5f);
                Gizmos.DrawWireCube(position, new Vector3(SelectedEnemy.NumColumns * LevelCells.CELL_SIZE, SelectedEnemy.NumRows * LevelCells.CELL_SIZE));

                draw_patrol_path();
            }
        }
        else
        {
            // Art mode draws an unfilled blue outline. Other modes fill the footprint green or red
            // according to IsPlacementValid.
            draw_color = LevelEditorMode == LevelEditorMode.Art ? Color.blue : IsPlacementValid ? Color.green : Color.red;
            bool fill = LevelEditorMode != LevelEditorMode.Art;
            draw_grid(draw_color, ActiveCell.Position, WorldObjectVisualDefinition.NUM_COLUMNS[m_footprint], WorldObjectVisualDefinition.NUM_ROWS[m_footprint], fill);
        }
    }

    private void draw_patrol_path()
	{
		// Draws only for enemies with Patrol movement: one green segment per waypoint, starting at
		// the enemy's own coordinates, then a preview from the last point to the active cell. An
		// out-of-bounds waypoint ends the drawing at once, preview included.
		if (SelectedEnemy == null || !SelectedEnemy.has_movement(MovementType.Patrol))
		{
			return;
		}

        IntVector2 start_coords = m_selected_enemy_coords;

		foreach (IntVector2 end_coords in SelectedEnemy.Waypoints)
		{
			if (!LevelCells.is_in_bounds(end_coords.X, end_coords.Y))
			{
				return;
			}

			draw_path_segment(Color.green, start_coords, end_coords);
            start_coords = end_coords;
		}

        IntVector2 active_coords = new IntVector2(ActiveCell.Column, ActiveCell.Row);

        if (active_coords.X == start_coords.X || active_coords.Y == start_coords.Y)
        {
            Color color = IsPlacementValid ? Color.green : Color.red;
            draw_path_segment(color, start_coords, active_coords);
        }
        else
        {
            // A cursor off the path's row and column is marked with a red block the size of the
            // enemy.
            draw_grid(Color.red, ActiveCell.Position, SelectedEnemy.NumColumns, SelectedEnemy.NumRows, true);
        }
	}

    private void draw_path_segment(Color color, IntVector2 start, IntVector2 end)
    {
        // Covers every cell the enemy sweeps along the segment, which is the distance plus the
        // enemy's size. A 1x1 enemy moving from (2,3) to (5,3) gives a 4x1 block.
        Cell root_cell = LevelCells.get_root_cell(start, end);
        int num_columns = Mathf.Abs(end.X - start.X) + SelectedEnemy.NumColumns;
        int num_rows = Mathf.Abs(end.Y - start.Y) + SelectedEnemy.NumRows;

        draw_grid(color, root_cell.Position, num_columns, num_rows, true);
    }

    private void draw_dynamic_cell(Cell cell)
    {
        // Only objects carrying dynamic table entry data are highlighted.
        if (cell.WorldObject == null || cell.WorldObject.DynamicWorldObjectTableEntryData == null)
        {
            return;
        }

        draw_grid(Color.magenta, cell.Position, cell.WorldObject.NumColumns, cell.WorldObject.NumRows, true);
    }

    private void draw_grid(Color color, Vector3 origin, int columns, int rows, bool fill = false)
    {
        Gizmos.color = color;

        // Draw the cells...
        {
            // The origin is the centre of the bottom-left cell, so the lines start half a cell
            // down and left of it. The loops draw columns + 1 vertical and rows + 1 horizontal
            // lines, for example 3 and 2 for a 2x1 grid.
            Vector3 start = new Vector3(origin.x - LevelCells.CELL_SIZE * 0.5f, origin.y - LevelCells.CELL_SIZE * 0.5f, 0f);
            Vector3 end = start + Vector3.up * (LevelCells.CELL_SIZE * rows);

            for (int i = 0; i <= columns; i++)
            {
                Gizmos.DrawLine(start, end);

                start.x += LevelCells.CELL_SIZE;
                end.x += LevelCells.CELL_SIZE;
            }
        }

        // Draw the cells...
        {
            Vector3 start = new Vector3(origin.x - LevelCells.CELL_SIZE * 0.5f, origin.y - LevelCells.CELL_SIZE * 0.5f, 0f);
            Vector3 end = start + Vector3.right * (LevelCells.CELL_SIZE * columns);

            for (int i = 0; i <= rows; i++)
            {
                Gizmos.DrawLine(start, end);

                start.y += LevelCells.CELL_SIZE;
                end.y += LevelCells.CELL_SIZE;
            }
        }

        if (fill)
        {
            // The fill uses a third of the colour's opacity and is centred on the whole block, the
            // same way as the enemy box.
            Gizmos.color = new Color(color.r, color.g, color.b, 0.33f);
            Gizmos.DrawCube(origin + (new Vector3(columns - 1, rows - 1) * LevelCells.CELL_SIZE * 0.5f), new Vector3(columns * LevelCells.CELL_SIZE, rows * LevelCells.CELL_SIZE));
        }
    }

    /// <summary>
    /// Calls to this method are compiled out unless UNITY_EDITOR is defined. It deactivates the
    /// canvas.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    private void boot_strap_level(LevelBase level)
    {
        gameObject.SetActive(false);
    }

    void Awake()
    {
        // The canvas stays active only when running in the editor with a LevelBase among its
        // children. In every other case it switches itself off.
        if (Application.isEditor)
        {
            LevelBase level = GetComponentInChildren<LevelBase>();

            if (level != null)
            {
                GameHelper.wait_to_call(this, () => {}, 0.2f);

                return;
            }
        }

        gameObject.SetActive(false);
    }
}
