/*
 * Passes its text and color straight through to the UI Text component on the same GameObject,
 * fetching that component with GetComponent on every get and set rather than keeping a reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Forwards to the Text on its object.
    /// </summary>
    public class TextAdapter : MonoBehaviour
    {
        public string text
        {
            get => GetComponent<Text>().text;
            set => GetComponent<Text>().text = value;
        }

        public Color color
        {
            get => GetComponent<Text>().color;
            set => GetComponent<Text>().color = value;
        }
    }
}
