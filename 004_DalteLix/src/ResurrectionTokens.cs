using System;
using UnityEngine;

/// <summary>
/// The revival tokens the player holds: every recipe cooked is a quarter of one, up to maxTokens.
/// Told when Calculate finds the count of tokens changed.
/// </summary>
public class ResurrectionTokens : MonoBehaviour
{
    const int quarters_per_token = 4;

    public int maxTokens = 3;
    public event Action<int> tokensUpdated;

    public int Tokens { get; private set; }

    /// <summary>
    /// The quarters of the token under way.
    /// </summary>
    public int tokenQuarter { get; private set; }

    public float NormalizedQuarter => (float)tokenQuarter / quarters_per_token;

    public void Calculate()
    {
        int quarters = Encyclopedia.Instance.Count(MetaType.recipe);
        tokenQuarter = quarters % quarters_per_token;
        int tokens = Mathf.Min(maxTokens, quarters / quarters_per_token);
        if (tokens == Tokens) return;
        Tokens = tokens;
        tokensUpdated?.Invoke(Tokens);
    }
}
