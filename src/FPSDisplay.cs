/*
 * Shows frame time and frame rate in white text at the top-left, sized to 2% of screen height,
 * from a smoothed delta time.
 */
using UnityEngine;
public class FPSDisplay : MonoBehaviour
{
 
    private float deltaTime = 0.0f;
    
    void Update()
    {
        // Moving average: each frame moves 10% toward the latest delta, so 0.016 followed by 0.033
        // s reads about 0.0177.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    
    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
    
        GUIStyle style = new GUIStyle();
    
        // Integer math: a 1080-pixel-high screen gives 21 pixels (2160 / 100, truncated).
        Rect  rect = new Rect(0, 0, w, h * 2 / 100);
        
		style.alignment = TextAnchor.UpperLeft;
    
		style.fontSize = h * 2 / 100; 
    
        style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    
        float msec = deltaTime * 1000.0f;
    
        float fps = 1.0f / deltaTime;

        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    
        GUI.Label(rect, text, style);
    }
}
