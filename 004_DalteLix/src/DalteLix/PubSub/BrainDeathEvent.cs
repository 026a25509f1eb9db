namespace DalteLix.PubSub
{
    /// <summary>
    /// A critter died.
    /// </summary>
    public struct BrainDeathEvent
    {
        public BrainBase deadBrain;
    }
}
