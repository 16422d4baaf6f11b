// Stand-in for Unity UI's Slider: a value clamped to its range that raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField]
        private float minimum = 0;
        [SerializeField]
        private float maximum = 1;
        [SerializeField]
        private float current;

        // As in Unity, changing the range clamps the value again.
        public float minValue
        {
            get { return minimum; }
            set
            {
                minimum = value;
                this.value = current;
            }
        }

        public float maxValue
        {
            get { return maximum; }
            set
            {
                maximum = value;
                this.value = current;
            }
        }

        public float value
        {
            get { return current; }
            set
            {
                float clamped = Mathf.Clamp(value, minimum, maximum);
                if (current != clamped)
                {
                    current = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }
    }
}
