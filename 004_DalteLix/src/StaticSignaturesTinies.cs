/*
 * Identity sub constants for tinies, plus a helper that resolves a partial job name to a full sub.
 */
using System;
using UnityEngine;

public class StaticSignaturesTinies
{
    /// <summary>
    /// Some ids carry the job/ prefix and others do not, so each must match the stored sub exactly.
    /// </summary>
    public const string id_active = "active";
    public const string id_sage = "job/sage";
    public const string id_detective = "job/detective";
    public const string id_archi = "job/archi";
    public const string id_carto = "carto";
    public const string id_cook = "job/cook";
    public const string id_inventor = "inventor";
    public const string id_designer = "designer";

    public const string id_grappler = "job/grappler";
    public const string id_diver = "job/diver";
    public const string id_miner = "job/miner";
    public const string id_umbrella = "job/umbrella";
    public const string id_lucolier = "job/lucolier";

    public static string filterBindJob(string partialJobPath)
    {
        // Returns the first tiny signature whose IdentitySub ends with the text, for example
        // "miner" giving "job/miner" when such a signature exists. Text matching several subs
        // resolves by browse order, and no match returns String.Empty.
        foreach (SignatureEncyclopedia merlie in GuardianData.browseSignaturesOfMeta(MetaType.tiny))
        {
            if (merlie.IdentitySub.EndsWith(partialJobPath))
                return merlie.IdentitySub; //get path
        }

        return String.Empty;
    }
    
    
}
