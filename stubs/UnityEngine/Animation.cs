// Stand-in for Unity's Animator and legacy Animation: they remember what scripts set and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    // Parameters are runtime state, so Instantiate does not copy them. As in Unity, a trigger reads
    // as a bool that stays set until ResetTrigger; with no state machine nothing consumes it.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool b) && b;
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}
