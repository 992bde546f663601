/*
 * Prepares a full-width, top-left green text style sized to the screen in Awake, and keeps its
 * GameObject alive across scene loads.
 */
using UnityEngine; 

public class FPSViewer : MonoBehaviour
{
    public FPSViewer()
    {
    }

    private const double mega = 1024768.0;

    float deltaTime;
    
    Rect rect;
    
    GUIStyle style;
    string text;    

    [SerializeField]
    bool enable = true;

    void Awake()
    {
        int w = Screen.width, h = Screen.height;
        // Integer math is used here: at a screen height of 1080, the strip and font size are both
        // 21.
        rect = new Rect(0, 0, w, h * 2 / 100);
        style = new GUIStyle();
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = Color.green;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
