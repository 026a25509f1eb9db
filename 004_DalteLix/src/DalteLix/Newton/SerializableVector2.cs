using System;
using UnityEngine;

namespace DalteLix.Newton
{
    /// <summary>
    /// A Vector2 as plain serializable data, for saves.
    /// </summary>
    [Serializable]
    public class SerializableVector2
    {
        public float x;
        public float y;

        public SerializableVector2(Vector2 v)
        {
            x = v.x;
            y = v.y;
        }

        public Vector2 ToVector2() => new Vector2(x, y);

        public override string ToString() => ToVector2().ToString();
    }
}
