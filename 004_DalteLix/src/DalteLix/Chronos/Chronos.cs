using System.Collections.Generic;
using DalteLix.Singleton;

namespace DalteLix.Chronos
{
    /// <summary>
    /// The game clock: its time scale is told to the chronides subscribed (at once, then on each
    /// change).
    /// </summary>
    public class Chronos : SingletonMono<Chronos>
    {
        readonly List<IChronide> chronides = new List<IChronide>();
        float timeScale = 1f;

        public void Subscribe(IChronide chronide)
        {
            if (!chronides.Contains(chronide)) chronides.Add(chronide);
            chronide.SetTimeScale(timeScale, 0f);
        }

        public void Unsubscribe(IChronide chronide)
        {
            chronides.Remove(chronide);
        }

        public void SetTimeScale(float value, float variationRate = 0f)
        {
            timeScale = value;
            foreach (var chronide in chronides.ToArray())
            {
                chronide.SetTimeScale(value, variationRate);
            }
        }
    }
}
