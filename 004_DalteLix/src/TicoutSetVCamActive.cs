using Cinemachine;
using DalteLix.Tico;

/// <summary>
/// Switches a virtual camera on or off (value).
/// </summary>
[System.Serializable]
public class TicoutSetVCamActive : Ticout
{
    public CinemachineVirtualCamera vcam;
    public bool value;

    public override void Execute()
    {
        vcam.gameObject.SetActive(value);
    }
}
