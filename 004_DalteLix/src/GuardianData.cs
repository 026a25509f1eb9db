using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene object that holds the game's data: the library of signature books, the powers, the
/// landlords, the lantern rules, the animatics and the new game spawn. Reached through Instance
/// while it lives.
/// </summary>
public class GuardianData : MonoBehaviour
{
    public static GuardianData Instance { get; private set; }

    public SignatureLibrary library;
    public GuardianPowers powers;

    [Header("village")]
    [Tooltip("tinies that can live in a building")]
    public LifletSignatures landlords;
    public DataLanternUnlocks lanternRules;
    public LifletSignatures unlock_vill_kitchen, unlock_vill_moods, unlock_vill_flowers;

    [Header("new game")]
    public SpawnPreset spawnNewGame;
    [Tooltip("added to the encyclopedia on each game launch")]
    public LifletSignatures mandatory;

    public Animatics animatics;

    [Header("cooking")]
    public Kitchens kitchens;

    [Serializable]
    public struct Kitchens
    {
        public SignatureKitchen cook;
        public SignatureKitchen juicer;
        public SignatureKitchen kebab;
    }

    public static SignatureLibrary Library => Instance.library;

    [Serializable]
    public struct Animatics
    {
        public DataAnimatic video_arte;
        public DataAnimatic video_gamescom;
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }


    public static DataLanternUnlocks getLanternRules()
    {
        return Instance.lanternRules;
    }

    public static LifletSignatures getLandlords()
    {
        return Instance.landlords;
    }

    /// <summary>
    /// The signature of this sub in the book of this meta, null when it is not a T.
    /// </summary>
    public T getSignature<T>(MetaType meta, string sub) where T : SignatureEncyclopedia
    {
        return library.getSignature(meta, sub) as T;
    }

    /// <summary>
    /// Every signature of the book of this meta, in book order; empty when no book holds it.
    /// </summary>
    public static List<SignatureEncyclopedia> browseSignaturesOfMeta(MetaType meta)
    {
        var signatures = Instance.library.getSignatureByMeta(meta);
        if (signatures == null) return new List<SignatureEncyclopedia>();
        return new List<SignatureEncyclopedia>(signatures);
    }

    /// <summary>
    /// Puts the mandatory signatures into the encyclopedia of the active save (those already in
    /// stay as they are).
    /// </summary>
    public void injectMandatoryData()
    {
        if (mandatory == null) return;
        mandatory.apply();
    }
}
