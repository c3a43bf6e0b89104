/// <summary>
/// How a PathBaseSimple runs through its points: LinearUniform along the straight segments at one
/// speed, Bezier along the curve the points are the control points of.
/// </summary>
public enum PathType
{
	LinearUniform,
	Bezier
}
