namespace DalteLix.Tico
{
    public static class TicoUtility
    {
        /// <summary>
        /// True when every condition holds. No condition at all (null or empty) is never satisfied,
        /// and an empty slot fails the list.
        /// </summary>
        public static bool ConditionsAreSatisfied(Ticond[] ticonds)
        {
            if (ticonds == null || ticonds.Length == 0) return false;
            foreach (var ticond in ticonds)
            {
                if (ticond == null || !ticond.IsSatisfied()) return false;
            }
            return true;
        }

        /// <summary>
        /// Runs every outcome in order; empty slots are skipped.
        /// </summary>
        public static void ExecuteAll(Ticout[] ticouts)
        {
            if (ticouts == null) return;
            foreach (var ticout in ticouts)
            {
                ticout?.Execute();
            }
        }
    }
}
