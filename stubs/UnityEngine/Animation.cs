// Stand-in for Unity's Animator and legacy Animation: they remember what scripts set and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    // Parameters are runtime state, so Instantiate does not copy them. As in Unity, a trigger reads
    // as a bool that stays set until ResetTrigger; with no state machine nothing consumes it.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly List<string> triggersFired = new List<string>();

        public void SetTrigger(string name)
        {
            bools[name] = true;
            triggersFired.Add(name);
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        // Not Unity's: tells the host and tests whether a script ever fired this trigger.
        public bool WasTriggered(string name)
        {
            return triggersFired.Contains(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool b) && b;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float f) ? f : 0;
        }

        public void SetInteger(string name, int value)
        {
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            return ints.TryGetValue(name, out int i) ? i : 0;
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
