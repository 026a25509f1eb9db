/*
 * Static helpers that gather components or interface implementations, either from the scene of a
 * context object or from all loaded behaviours.
 */
using FMODUnity;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;

public static class TinyTools
{
    /// <summary>
    /// Collects every T under each root of the context's scene, inactive children included because
    /// of the true argument.
    /// </summary>
    public static T[] extractComponentFromScene<T>(GameObject context) where T: Component
    {
        GameObject[] roots = context.scene.GetRootGameObjects();
        List<T> list = new List<T>();
        for (int index = 0; index < roots.Length; ++index)
            list.AddRange(roots[index].GetComponentsInChildren<T>(true));
        return list.ToArray();
    }

    /// <summary>
    /// Collects MonoBehaviours implementing T from the context's scene. Unlike
    /// extractComponentFromScene, it uses the default GetComponentsInChildren call, which leaves
    /// inactive children out.
    /// </summary>
    public static T[] extractInterfaceFromScene<T>(GameObject context) where T : class
    {
        GameObject[] roots = context.scene.GetRootGameObjects();
        List<MonoBehaviour> monoBehaviourList = new List<MonoBehaviour>();
        for (int index = 0; index < roots.Length; ++index)
            monoBehaviourList.AddRange(roots[index].GetComponentsInChildren<MonoBehaviour>());
        List<T> result = new List<T>();
        for (int index = 0; index < monoBehaviourList.Count; ++index)
        {
            switch (monoBehaviourList[index])
            {
                // The type pattern keeps only behaviours that can be cast to T.
                case T typed:
                    result.Add(typed);
                    break;
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Returns the behaviours implementing T from the given array, or from FindObjectsOfType when
    /// no array is given; that search returns only active objects.
    /// </summary>
    public static List<T> fetchInterfaces<T>(MonoBehaviour[] monos = null) where T : class
    {
        List<T> objList = new List<T>();
        if (monos == null)
            monos = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();
        Type type = typeof (T);
        for (int index = 0; index < monos.Length; ++index)
        {
            // Null entries fail the is test and are skipped.
            if (monos[index] is T typed && type.IsAssignableFrom(typed.GetType()))
                objList.Add(typed);
        }
        return objList;
    }
}
