/// <summary>
/// None comes first, because it is the value before any touch.
/// </summary>
public enum TouchDirection
{
    None,
    Left,
    Right
}
