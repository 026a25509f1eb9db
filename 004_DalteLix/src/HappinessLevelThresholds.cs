/*
 * Asset that stores the happiness points needed to leave each level. There is one level more than
 * there are thresholds, so with 3 thresholds there are 4 levels, and valid indexes run from 0 to
 * Length minus 1.
 */
using UnityEngine;

[CreateAssetMenu(order = 1, menuName = "Merlies/VillageCare/new HappinessLevelThresholds")]
public class HappinessLevelThresholds : ScriptableObject
{
    [Tooltip("Liste des points de bonheur, par niveau, à atteindre pour passer au suivant")]
    [SerializeField]
    private float[] levelThresholds;

    public float GetMaxHappinessByLevel(int happinessLevel)
    {
        return levelThresholds[happinessLevel];
    }

    public int GetHappinessLevelQuantity()
    {
        return levelThresholds.Length + 1;
    }
}
