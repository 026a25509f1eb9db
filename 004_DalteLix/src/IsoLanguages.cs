namespace fwp.localizator
{
    /// <summary>
    /// Languages by their code, as the columns of the localization sheets name them. The Chinese
    /// codes have readable aliases (same values).
    /// </summary>
    public enum IsoLanguages
    {
        fr,
        en,
        jp,
        ja,
        es,
        zh,
        zh_CN,
        CHINESE_TRADITIONAL = zh,
        CHINESE_SIMPLIFIED = zh_CN
    }
}
