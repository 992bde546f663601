/*
 * Debug overlay that follows the rectangle covering the heroes in a battle and draws it, scaled
 * down, in the bottom-right third of the screen. Init records the battlefield rectangle.
 * UpdateHeroesRect then takes one rectangle per frame, stores a HeroesPosition row keyed by frame
 * and maps the rectangle into the on-screen box; from baseFrame on, it also keeps the smallest and
 * largest areas seen. OnGUI draws the ground box, the current heroes box and the min and max
 * snapshots, and SaveHeroesPositionData writes the stored rows to a timestamped CSV file and
 * empties them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class DebugBattleHeroesPosition: MonoBehaviour
{
    /// <summary>
    /// Frames before this one are still stored as rows, but they are left out of the size text and
    /// the min/max tracking.
    /// </summary>
    public int baseFrame = 60;

    private string text;
    private Rect groundBox;
    private Rect heroesBox;
    private Rect groundRect;
    private Rect currentHeroesRect;
    private float width;
    private float height;
    private int frame = -1;

    /// <summary>
    /// With these starting values any area under 1000 becomes the first minimum and any area above
    /// 0 the first maximum; an area of 1000 or more never becomes a minimum.
    /// </summary>
    private float minSize = 1000;
    private float maxSize = 0;
    private string minText = string.Empty;
    private string maxText = string.Empty;
    private Rect minRect;
    private Rect maxRect;

    /// <summary>
    /// Textures and styles are static, so they are built once and shared by every instance.
    /// </summary>
    private static Texture2D heroesTexture;
    private static Texture2D minTexture;
    private static Texture2D maxTexture;
    
    private static GUIStyle heroesStyle;
    private static GUIStyle maxStyle;
    private static GUIStyle minStyle;
    public Dictionary<int, HeroesPosition> positionData;

    private static DebugBattleHeroesPosition _instance;
    /// <summary>
    /// On first access, creates a new GameObject that carries this component.
    /// </summary>
    public static DebugBattleHeroesPosition Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject singleton = new GameObject("_DebugBattleHeroesPosition");
                _instance = singleton.AddComponent<DebugBattleHeroesPosition>();
            }
            return _instance;
        }
    }

    private DebugBattleHeroesPosition()
    { }

    /// <summary>
    /// Must run before UpdateHeroesRect, because the ground rectangle is the scale used for
    /// mapping; it also replaces the row dictionary, so unsaved rows are dropped.
    /// </summary>
    public void Init(Rect ground)
    {
        groundRect = ground;
        currentHeroesRect = new Rect(ground.position, Vector2.zero);
        width = ground.width;
        height = ground.height;
        positionData = new Dictionary<int, HeroesPosition>();
    }

    public void UpdateHeroesRect(int frame, int numHeroes, Rect rc)
    {
        this.frame = frame;
        this.currentHeroesRect = rc;

        if (positionData == null)
        {
            positionData = new Dictionary<int, HeroesPosition>();
        }
        // Dictionary.Add throws if the same frame number is reported twice before a save clears
        // the rows.
        positionData.Add(frame, new HeroesPosition(){ Frame = frame, NumHeroes = numHeroes, Width = rc.width, Height = rc.height });

        // Maps battlefield coordinates into groundBox in proportion. For example, with groundRect
        // starting at x 0 with width 20 and groundBox at x 645 with width 310, an rc.xMin of 5
        // gives 645 + 5*310/20 = 722.5.
        heroesBox.position = new Vector2(groundBox.x+(rc.xMin-groundRect.xMin)*groundBox.width/groundRect.width,
                                         groundBox.y+(rc.yMin-groundRect.yMin)*groundBox.height/groundRect.height);
        heroesBox.size = new Vector2(rc.width*groundBox.width/groundRect.width, rc.height*groundBox.height/groundRect.height);
        if (frame >= baseFrame)
        {
            // Abs keeps the area positive when the rectangle has a negative width or height.
            float heroesSize = Mathf.Abs(rc.width * rc.height);
            if (heroesSize > maxSize)
            {
                maxSize = heroesSize;
                // Stores the screen box from the moment of the new extreme, so OnGUI keeps showing
                // where that extreme occurred.
                maxRect = heroesBox;
                maxText = string.Format("max : {0:0.00}", heroesSize);
            }
            if (heroesSize < minSize)
            {
                minSize = heroesSize;
                minRect = heroesBox;
                minText = string.Format("min : {0:0.00}", heroesSize);
            }
            text = string.Format("size : {0:0.00}", heroesSize);
        }
    }

    public void SaveHeroesPositionData()
    {
        if (positionData != null && positionData.Count > 0)
        {
            List<HeroesPosition> list = new List<HeroesPosition>(positionData.Values);
            // The name holds the local time to the second, so two saves within the same second
            // write to the same file.
            string path = Path.Combine(Application.persistentDataPath, string.Format("hpd_{0}.csv", DateTime.Now.ToString("yyyyMMddHHmmss")));
            string csvData = Battle.CsvParser.Serialize<HeroesPosition>(list);

            File.WriteAllText(path, csvData);

            // Cleared after writing, so the next save holds only the frames recorded after this
            // one.
            positionData.Clear();
        }
    }

    void OnStart()
    {
        InitBattleGround();
    }

    void OnEnable()
    {
        InitBattleGround();
    }

    /// <summary>
    /// Textures and styles are built only when missing, but both boxes are recomputed from the
    /// current screen size on every call.
    /// </summary>
    void InitBattleGround()
    {
        if (heroesTexture == null)
        {
            heroesTexture = new Texture2D(1, 1);
            heroesTexture.SetPixel(0, 0, new Color(1f, 0.5f, 0.5f, 0.3f));
            heroesTexture.Apply();
        }

        if (minTexture == null)
        {
            minTexture = new Texture2D(64, 64);
            Color borderColor = Color.white;
            Color frameColor = new Color(0, 0.2f, 0, 0.2f);
            for (int i = 0; i < 64; i++)
            {
                for (int j = 0; j < 64; j++)
                {
                    // Pixels within two of any edge form a white border, and the interior gets a
                    // translucent tint.
                    if (i < 2 || i > 61 || j < 2 || j > 61)
                    {
                        minTexture.SetPixel(i, j, borderColor);
                    }
                    else
                    {
                        minTexture.SetPixel(i, j, frameColor);
                    }
                }
            }
            minTexture.Apply();
        }

        if (maxTexture == null)
        {
            maxTexture = new Texture2D(64, 64);
            Color borderColor = Color.white;
            Color frameColor = new Color(0, 0, 0.2f, 0.2f);
            for (int i = 0; i < 64; i++)
            {
                for (int j = 0; j < 64; j++)
                {
                    if (i < 2 || i > 61 || j < 2 || j > 61)
                    {
                        maxTexture.SetPixel(i, j, borderColor);
                    }
                    else
                    {
                        maxTexture.SetPixel(i, j, frameColor);
                    }
                }
            }
            maxTexture.Apply();
        }

        if (heroesStyle == null)
        {
            heroesStyle = new GUIStyle();
            heroesStyle.normal.background = heroesTexture;
            heroesStyle.alignment = TextAnchor.MiddleCenter;
            heroesStyle.normal.textColor = new Color(1f, 0.8f, 0.8f, 1f);
        }

        if (maxStyle == null)
        {
            maxStyle = new GUIStyle();
            maxStyle.normal.background = maxTexture;
            maxStyle.normal.textColor = Color.white;
            maxStyle.alignment = TextAnchor.LowerRight;
        }

        if (minStyle == null)
        {
            minStyle = new GUIStyle();
            minStyle.normal.background = minTexture;
            minStyle.normal.textColor = Color.white;
        }

        // The ground box is the bottom-right third of the screen, inset by 5 pixels; GUI y grows
        // downward, so a top at 0.666666 of the height puts the box at the bottom.
        groundBox = new Rect(Screen.width*0.666666f+5, Screen.height*0.666666f+5, Screen.width/3-10, Screen.height/3-10);
        heroesBox = new Rect(Screen.width*0.666666f+35, Screen.height*0.666666f+35, 0, 0);
    }

    void OnGUI()
    {
        // The ground box is drawn first so that the heroes box and the min and max frames appear
        // on top of it.
        GUI.Box(groundBox, GUIContent.none);
        GUI.Box(heroesBox, text, heroesStyle);
        GUI.Box(minRect, minText, minStyle);
        GUI.Box(maxRect, maxText, maxStyle);
    }
}
