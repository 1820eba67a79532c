// Stand-in for Unity's UI (UnityEngine.UI): image, dropdown and input field as plain state.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Dropdown : Behaviour
    {
        int _value;

        public class OptionData
        {
            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public List<OptionData> options { get; set; } = new List<OptionData>();

        /// <summary>
        /// Kept within the options.
        /// </summary>
        public int value
        {
            get { return _value; }
            set { _value = System.Math.Max(0, System.Math.Min(value, options.Count - 1)); }
        }
    }
}
