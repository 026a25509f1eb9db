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
    }
}
