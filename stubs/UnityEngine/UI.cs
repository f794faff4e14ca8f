// Stand-in for the Unity engine's UI: Text, Image and Slider keep what the scripts give them.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField]
        float current;

        /// <summary>
        /// Kept between minValue and maxValue.
        /// </summary>
        public float value
        {
            get { return current; }
            set { current = Math.Clamp(value, minValue, maxValue); }
        }
    }
}
