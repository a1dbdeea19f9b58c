/// <summary>
/// Selects which axes and fire button a player reads.
/// </summary>
public enum InputSource
{
    WASD = 0,
    IJKL = 1
}
