/*
 * Once a second each frame, this writes up to six team members' smoothed 2D positions into the
 * global shader vectors _MerlyPos1 to _MerlyPos6. Rigidbodies are collected once, the first frame
 * after 6 seconds of level time when the team is not empty.
 */
using System.Collections.Generic;
using DalteLix.Singleton;
using UnityEngine;


public class UpdatePosMerliesInShader : MonoBehaviour
{
    bool rbMerliesCached;
    List<Rigidbody2D> rbMerlies = new List<Rigidbody2D>();

    Vector3[] posMerlies = new Vector3[6];


    void LateUpdate()
    {
        // Caching happens only once, so members that join later are not tracked.
        if (rbMerliesCached == false && Time.timeSinceLevelLoad > 6f && Singleton<TinyTeam>.instance.Count > 0)
            CacheRBMerlies();


        for (int i = 0; i < 6; i++)
        {
            // Slots with no body get a zero vector, so their z is 0, while tracked slots get z 1.
            if (i + 1 > rbMerlies.Count)
                posMerlies[i] = Vector3.zero;

            else
            {
                var pos = (Vector2)rbMerlies[i].transform.position;
                // Each frame the stored position moves 75% of the way toward the body's current
                // position.
                posMerlies[i] = Vector3.Lerp(posMerlies[i], pos, 0.75f);
                posMerlies[i].z = 1f;
            }

            Shader.SetGlobalVector("_MerlyPos" + (i+1), posMerlies[i]);
        }
    }

    void CacheRBMerlies()
    {
        rbMerlies = new List<Rigidbody2D>(Singleton<TinyTeam>.instance.Count);

        foreach (var p in Singleton<TinyTeam>.instance)
        {
            var rb = p.GetComponentInChildren<Rigidbody2D>();

            if (rb != null)
                rbMerlies.Add(rb);            
        }

        rbMerliesCached = true;
    }
}
