/// <summary>
/// Names the three planes formed by axis pairs: xy, xz and yz.
/// </summary>
public enum AxisPlane
{
    xy,
    xz,
    yz
}
