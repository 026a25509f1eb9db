using System.Collections.Generic;

namespace fwp.buzz
{
    /// <summary>
    /// Lock of the pad input: while any owner holds it, the pad events are dropped. An owner that
    /// is a destroyed Unity object no longer holds it.
    /// </summary>
    public class Buzz
    {
        public static Buzz instance { get; } = new Buzz();

        readonly HashSet<object> owners = new HashSet<object>();

        public void setLock(object owner, bool locked)
        {
            if (locked)
                owners.Add(owner);
            else
                owners.Remove(owner);
        }

        public bool isLocking()
        {
            owners.RemoveWhere(o => o is UnityEngine.Object u && u == null);
            return owners.Count > 0;
        }
    }
}
