/*
 * Stores one bool that Set overwrites, and stringify appends " b:" and the value to the base text,
 * with true giving " b:True"; it can also be built from a suid.
 */
using System;

namespace selnelix.save
{
    [Serializable]
    public class SaveSingleBool : SaveBlobBase
    {
        public bool flag;

        public SaveSingleBool(iSaveSerializer serializer) : base(serializer) { }
        public SaveSingleBool(string suid) : base(suid) { }

        public void Set(bool value)
        {
            flag = value;
        }

        protected override string stringify()
        {
            return base.stringify() + " b:" + flag;
        }
    }
}
