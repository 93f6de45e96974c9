/// <summary>
/// Eight directions, listed clockwise starting from Top.
/// </summary>
public enum Direction
{
    Top,
    TopRight,
    Right,
    BottomRight,
    Bottom,
    BottomLeft,
    Left,
    TopLeft
}
