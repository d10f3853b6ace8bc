/// <summary>
/// Side of the screen a panel slides out to (ShowAnimation.TweenOutScreenEdge).
/// </summary>
public enum ScreenEdge
{
    Left = 0,
    Right = 1,
    Top = 2,
    Bottom = 3
}
