// Stands in for the Facebook SDK example scenes' menu base (Facebook.Unity.Example.MenuBase): a
// screen drawn with immediate-mode GUI whose GetGui lays out fields and buttons, and which shows the
// last answer from the SDK. Nothing is drawn: Type and Click are the user's input, each running
// one GUI pass (as an input event does); LastResponse is what the screen would show.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        private readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        private string clicked;

        /// <summary>The answer shown for the last SDK call.</summary>
        public string LastResponse { get; private set; }

        protected abstract void GetGui();

        /// <summary>Types text into the field with this label.</summary>
        public void Type(string label, string text)
        {
            typed[label] = text;
            GetGui();
        }

        /// <summary>Clicks the button with this label.</summary>
        public void Click(string label)
        {
            clicked = label;
            GetGui();
            clicked = null;
        }

        protected bool Button(string label)
        {
            return label == clicked;
        }

        protected void LabelAndTextField(string label, ref string text)
        {
            string input;
            if (typed.TryGetValue(label, out input))
            {
                text = input;
                typed.Remove(label);
            }
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
                LastResponse = "Null Response";
            else if (!string.IsNullOrEmpty(result.Error))
                LastResponse = "Error Response: " + result.Error;
            else if (result.Cancelled)
                LastResponse = "Cancelled Response: " + result.RawResult;
            else
                LastResponse = "Success Response: " + result.RawResult;
        }
    }
}
