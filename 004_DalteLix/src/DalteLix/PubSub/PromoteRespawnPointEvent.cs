namespace DalteLix.PubSub
{
    /// <summary>
    /// A respawn point became the one where the team comes back.
    /// </summary>
    public struct PromoteRespawnPointEvent
    {
        public IRespawnPoint respawnPoint;
    }
}
