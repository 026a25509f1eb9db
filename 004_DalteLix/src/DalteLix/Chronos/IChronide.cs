namespace DalteLix.Chronos
{
    /// <summary>
    /// Follows the game clock's time scale.
    /// </summary>
    public interface IChronide
    {
        void SetTimeScale(float value, float variationRate);
    }
}
