/// <summary>
/// The cells a world object covers, columns first: _4x3 is 4 columns wide and 3 rows high (see
/// WorldObjectVisualDefinition.NUM_COLUMNS and NUM_ROWS). Invalid is 0, so the editor steps through
/// the real footprints between 0 and MAX_FLAGS. FullClear names the single cell footprint that
/// dynamic difficulty works on.
/// </summary>
public enum Footprint
{
	Invalid = 0,

	_1x1,
	_1x2,
	_1x3,
	_2x2,
	_3x3,
	_4x3,
	_4x4,
	_5x4,

	MAX_FLAGS,

	FullClear = _1x1
}
