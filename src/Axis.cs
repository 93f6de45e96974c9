/// <summary>
/// Names the three coordinate axes as enum values x, y and z.
/// </summary>
public enum Axis
{
    x,
    y,
    z
}
