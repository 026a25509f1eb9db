/*
 * Asset that maps each HappinessPower to a tunable amount of happiness; by default each step above
 * veryLow doubles the previous value.
 */
using UnityEngine;

[CreateAssetMenu(order = 1, menuName = "Merlies/VillageCare/new HappinessPowerTable")]
public class HappinessPowerTable : ScriptableObject
{
    public float veryLow_value=0.6f;
    public float low_value=1.25f;
    public float medium_value=2.5f;
    public float high_value=5f;
    public float veryHigh_value =10f;

    public float GetHappinessValue(HappinessPower happinessPower)
    {
        // Any HappinessPower value not listed below yields 0.
        float value = 0f;
        switch (happinessPower)
        {
            case HappinessPower.veryLow:
                value = veryLow_value;
                break;

            case HappinessPower.low:
                value = low_value;
                break;

            case HappinessPower.medium:
                value = medium_value;
                break;

            case HappinessPower.high:
                value = high_value;
                break;

            case HappinessPower.veryHigh:
                value = veryHigh_value;
                break;
        }

        return value;
    }
}
