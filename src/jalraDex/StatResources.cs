namespace jalraDex
{
    /// <summary>
    /// Shared statistics resources for the plugin views and grids; nothing is held here yet.
    /// </summary>
    public static class StatResources
    {
    }
}
