/*
 * Draws a smoothed frame time and FPS readout in the top-left corner using immediate-mode GUI.
 */
using UnityEngine;

namespace Utilities
{
    public class FPSDisplay : MonoBehaviour
    {
        float deltaTime = 0.0f;

        [SerializeField]
        private Color textColor = Color.white;

        void Update()
        {
            // Exponential smoothing moves the value 10% toward each frame's unscaled delta, so the
            // readout keeps working while the game is paused.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;

            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(0, 0, w, h * 2 / 100);
            style.alignment = TextAnchor.UpperLeft;
            // The font is 2% of screen height with integer division; for example, 1080 px gives
            // 21.
            style.fontSize = h * 2 / 100;
            style.normal.textColor = textColor;
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }
}
