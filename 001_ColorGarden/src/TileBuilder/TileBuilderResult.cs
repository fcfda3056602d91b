namespace ColorGarden.TileBuilder
{
    /// <summary>
    /// The tile builder closed by its back button; the lobby shows again.
    /// </summary>
    public class TileBuilderResult
    {
    }
}
