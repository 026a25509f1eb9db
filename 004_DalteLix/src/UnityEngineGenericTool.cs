/*
 * Looks up an enum value by its exact, case-sensitive name.
 */
using System;
using UnityEngine;
using static UnityEngine.Rendering.GPUSort;

public class UnityEngineGenericTool
{

    public static T getEnumByLabel<T>(string stateName) where T : Enum
    {
        string[] enumLabels = Enum.GetNames(typeof(T));
        for (int i = 0; i < enumLabels.Length; i++)
        {
            // If no name matches, the loop ends and default(T), the value 0, is returned.
            if (enumLabels[i] == stateName)
            {
                // Relies on GetNames and GetValues sharing the same order, so index i maps the
                // name to its value.
                return (T)Enum.GetValues(typeof(T)).GetValue(i);
            }
        }
        //wrong label, return 1st
        return default(T);
    }

}
