using System;
using UnityEngine;

/// <summary>
/// The revival tokens of the team: whole tokens up to maxTokens, and the quarters of the next one
/// (heart pieces). Listeners are told each new token count.
/// </summary>
public class ResurrectionTokens : MonoBehaviour
{
    public int maxTokens = 3;
    public int tokenQuarter;

    [SerializeField] int tokens;

    public event Action<int> tokensUpdated;

    public float NormalizedQuarter => tokenQuarter / 4f;

    public int Tokens
    {
        get => tokens;
        set
        {
            tokens = Mathf.Clamp(value, 0, maxTokens);
            tokensUpdated?.Invoke(tokens);
        }
    }
}
