/// <summary>
/// Cell size, the same value as Grid.GRID_SIZE.
/// </summary>
public static class Cell
{
    public const float SIZE = Grid.GRID_SIZE;
}
