using System.Collections;
using UnityEngine;
/// <summary>
/// logs the machine identity
/// thresholds stay dumb : 0 disables a rule
/// - thresholds under : failed (not blocking by default - warning in the report)
/// - inconclusive (values not reported) : still pass (never warn on guesswork)
/// </summary>
public class PrecheckSystemSpecs : PrecheckStep
{
    [SerializeField,Tooltip("MB, 0 = no check")]
    private int minSystemMemory = 4096;
    [SerializeField,Tooltip("MB, 0 = no check")]
    private int minGraphicsMemory = 1024;
    [SerializeField,Tooltip("SystemInfo.graphicsShaderLevel, 0 = no check (45 = DX11 / SM4.5)")]
    private int minShaderLevel = 45;

    /// <summary>
    /// Reset runs on add or reset in the editor; existing instances keep their serialized blocking
    /// value.
    /// </summary>
    private void Reset()
    {
        blocking = false;//specs under minimum : warning in the report, game still boots
    }

    protected override IEnumerator exec()
    {
        Debug.Log("precheck> specs"
            +"\n  os : "+SystemInfo.operatingSystem
            +"\n  cpu : "+SystemInfo.processorType+" x"+SystemInfo.processorCount
            +"\n  ram : "+SystemInfo.systemMemorySize+"MB"
            +"\n  gpu : "+SystemInfo.graphicsDeviceName+" ("+SystemInfo.graphicsDeviceType+" "+SystemInfo.graphicsDeviceVersion+")"
            +"\n  vram : "+SystemInfo.graphicsMemorySize+"MB"
            +"\n  shader level : "+SystemInfo.graphicsShaderLevel
            +"\n  screen : "+Screen.currentResolution);

        string weak = string.Empty;
        // Every rule is checked before the verdict, so the message lists all shortfalls. For
        // example, 3072 MB of ram gives " ram 3072MB < 4096MB ;".
        if (minSystemMemory>0 && SystemInfo.systemMemorySize>0 && SystemInfo.systemMemorySize<minSystemMemory)
        {
            weak += " ram "+SystemInfo.systemMemorySize+"MB < "+minSystemMemory+"MB ;";
        }
        if (minGraphicsMemory>0 && SystemInfo.graphicsMemorySize>0 && SystemInfo.graphicsMemorySize<minGraphicsMemory)
        {
            weak += " vram "+SystemInfo.graphicsMemorySize+"MB < "+minGraphicsMemory+"MB ;";
        }
        // Same rule for shader level: 35 against 45 fails, 50 passes.
        if (minShaderLevel>0 && SystemInfo.graphicsShaderLevel<minShaderLevel)
        {
            weak += " shader level "+SystemInfo.graphicsShaderLevel+" < "+minShaderLevel+" ;";
        }

        if (!string.IsNullOrEmpty(weak))
        {
            fail("under min specs :"+weak);
        }
        else
        {
            // The GPU name goes into the report as the pass detail.
            pass(SystemInfo.graphicsDeviceName);
        }

        yield break;
    }
}
