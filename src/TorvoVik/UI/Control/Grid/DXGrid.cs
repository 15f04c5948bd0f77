namespace TorvoVik.UI.Control.Grid
{
    /// <summary>
    /// Shared members for the plugin grids' views; the plugin files import it with using static.
    /// </summary>
    public static class DXGrid
    {
    }
}
