namespace DalteLix.Phyla
{
    /// <summary>
    /// An expression a tiny can show (picked in the inspector among its subclasses).
    /// </summary>
    [System.Serializable]
    public class Phyla
    {
        /// <summary>
        /// A copy, so the one who expresses it owns its state.
        /// </summary>
        public Phyla Clone() => (Phyla)MemberwiseClone();
    }
}
