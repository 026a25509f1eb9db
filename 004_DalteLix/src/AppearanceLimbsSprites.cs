/*
 * Gathers the SpriteRenderers under the pivot, inactive ones included, whose object has one of the
 * tags, and drives their alpha toward 0 or 1. Each fade reads the starting alphas once, then lerps
 * them every frame. A counter bumped by each fade makes any older loop stop right after its next
 * yield. Pivot and tags are only replaced when missing, unless forced.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// The limbs of an appearance: the sprites under its pivot whose object carries one of its tags.
/// They fade together, transparent or opaque, over a given time (a new fade replaces the one
/// running).
/// </summary>
[Serializable]
public class AppearanceLimbsSprites
{
    [SerializeField] Transform pivot;
    [SerializeField] string[] tags;

    /// <summary>
    /// Generation counter: each fade keeps the value it set, and a loop whose value no longer
    /// matches returns.
    /// </summary>
    int fadeId;

    public bool hasPivot => pivot != null;
    public bool hasTags => tags != null && tags.Length > 0;

    public void setTags(string[] tags, bool force)
    {
        if (force || !hasTags) this.tags = tags;
    }

    public void setPivot(Transform pivot, bool force)
    {
        if (force || !hasPivot) this.pivot = pivot;
    }

    public void fadeTransparent(float duration) => execFade(0f, duration).Forget();

    public void fadeOpaque(float duration) => execFade(1f, duration).Forget();

    List<SpriteRenderer> getLimbs()
    {
        var limbs = new List<SpriteRenderer>();
        if (!hasPivot || !hasTags) return limbs;
        // The true argument includes renderers on inactive objects, so hidden limbs fade too.
        foreach (var sprite in pivot.GetComponentsInChildren<SpriteRenderer>(true))
        {
            if (Array.Exists(tags, t => sprite.CompareTag(t))) limbs.Add(sprite);
        }
        return limbs;
    }

    async UniTaskVoid execFade(float alpha, float duration)
    {
        int id = ++fadeId;
        var limbs = getLimbs();
        // Start alphas are taken when the fade begins. A fade to opaque that interrupts a fade to
        // 0 halfway starts from about 0.5, not from 0.
        var from = limbs.ConvertAll(l => l.color.a);
        for (float t = 0f; ; t += Time.deltaTime)
        {
            // A duration of zero or less gives progress 1 at once, so the target is applied in the
            // same call with no yield.
            float progress = duration > 0f ? Mathf.Clamp01(t / duration) : 1f;
            for (int i = 0; i < limbs.Count; i++)
            {
                // Renderers destroyed during the fade compare to null in Unity and are skipped.
                if (limbs[i] == null) continue;
                var color = limbs[i].color;
                color.a = Mathf.Lerp(from[i], alpha, progress);
                limbs[i].color = color;
            }
            if (progress >= 1f) return;
            await UniTask.Yield();
            // The check comes after the yield, so a superseded loop never writes again once a
            // newer fade has run its first frame.
            if (id != fadeId) return;
        }
    }
}
