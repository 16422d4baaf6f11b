// Stand-in for Unity UI's Toggle: holds its value and raises onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField]
        private bool isOnValue;

        public bool isOn
        {
            get { return isOnValue; }
            set
            {
                // Unlike Unity, no toggle group or checkmark graphic is updated; only the event
                // fires.
                if (isOnValue != value)
                {
                    isOnValue = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
