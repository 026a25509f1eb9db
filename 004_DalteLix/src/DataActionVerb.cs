using System;
using UnityEngine;

/// <summary>
/// An action the player can be prompted for (dialog, locked feature, skip…), and the pad input
/// that does it.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Inputs/action verb", order = 1)]
public class DataActionVerb : TiniesScriptable
{
    [Serializable]
    public class VerbInput : InteractableInputSelector
    {
        public bool isInput(InputButtons type)
        {
            return type == button;
        }
    }

    [SerializeField]
    private VerbInput input = new VerbInput();

    public VerbInput Input => input;
}
