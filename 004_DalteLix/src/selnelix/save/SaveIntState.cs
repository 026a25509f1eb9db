/*
 * Stores one int that Set overwrites, and stringify appends " i:" and that value to the base
 * class's text, so 7 adds " i:7".
 */
using System;

namespace selnelix.save
{
    [Serializable]
    public class SaveIntState : SaveBlobBase
    {
        public int state;

        public SaveIntState(iSaveSerializer serializer) : base(serializer) { }

        public void Set(int value)
        {
            state = value;
        }

        protected override string stringify()
        {
            return base.stringify() + " i:" + state;
        }
    }
}
