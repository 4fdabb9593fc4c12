/*
 * Shows a smoothed frame time and frame rate at the top left of the screen. Update averages the
 * unscaled frame time, and OnGUI draws the result.
 */
using UnityEngine;

public class FPSDisplay2 : MonoBehaviour
{
    float deltaTime = 0.0f;
    [SerializeField] private float maWeight = 0.95f;

    /// <summary>
    /// Example with weight 0.95: an average of 0.016 s and a 0.033 s frame give about 0.0169 s.
    /// </summary>
    void Update()
    {
        // Exponential moving average
        deltaTime = Time.unscaledDeltaTime * (1f - maWeight) + deltaTime * maWeight;
    }

    void OnGUI()
    { 
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // The row is 2.75% of screen height, about 30 pixels at 1080, and the font size matches
        // it.
        float statHeight = h * 2.75f / 100;

        Rect rect = new Rect(0, 0, w, statHeight);
        style.padding.top = 200;
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = Mathf.RoundToInt(statHeight);

        style.normal.textColor = new Color(0.0f, 0.0f, 0.99f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);


    }
}
