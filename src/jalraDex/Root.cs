namespace jalraDex
{
    /// <summary>
    /// Link from a player to the player it continues, e.g. the same athlete on another team or in
    /// an earlier season. Saved inside the player document as the "Root" field.
    /// </summary>
    public class Root
    {
        /// <summary>
        /// Unique id of the root player, shared by every player linked to it.
        /// </summary>
        public string RootId { get; set; }
    }
}
