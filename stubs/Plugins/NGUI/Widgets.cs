// Stand-in for NGUI's drawn elements (UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot, UIAtlas, UIDrawCall): they keep their state; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }

	/// <summary>The object this rectangle is anchored to (kept; no layout follows from it here).</summary>
	public Transform anchorTarget;

	public virtual float alpha { get; set; } = 1f;

	public void SetAnchor(GameObject go)
	{
		anchorTarget = go != null ? go.transform : null;
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>Counts the changes that would make NGUI rebuild the draw call.</summary>
	public int changeCount;

	public Color color { get { return mColor; } set { mColor = value; MarkAsChanged(); } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; MarkAsChanged(); } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); MarkAsChanged(); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); MarkAsChanged(); } }
	public int depth { get { return mDepth; } set { mDepth = value; MarkAsChanged(); } }

	/// <summary>The offset of the pivot in the widget, from (0,0) bottom-left to (1,1) top-right.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	/// <summary>The four corners in the widget's local space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public virtual void MakePixelPerfect() { MarkAsChanged(); }

	public virtual void MarkAsChanged() { ++changeCount; }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected bool mInvert = false;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); MarkAsChanged(); } }
	public Flip flip { get { return mFlip; } set { mFlip = value; MarkAsChanged(); } }
	public Type type { get { return mType; } set { mType = value; MarkAsChanged(); } }
	public bool invert { get { return mInvert; } set { mInvert = value; MarkAsChanged(); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; MarkAsChanged(); } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; MarkAsChanged(); } }

	/// <summary>The atlas entry of the current sprite, or null when the atlas has none of that name.</summary>
	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		if (sp != null && sp.width > 0 && sp.height > 0 && mType == Type.Simple)
		{
			mWidth = sp.width;
			mHeight = sp.height;
		}
		MarkAsChanged();
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; MarkAsChanged(); } }
	public Shader shader { get { return mShader; } set { mShader = value; MarkAsChanged(); } }

	public override void MakePixelPerfect()
	{
		if (mTexture != null && mType == Type.Simple)
		{
			mWidth = mTexture.width;
			mHeight = mTexture.height;
		}
		MarkAsChanged();
	}
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public bool applyGradient = false;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public int maxLineCount = 0;

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (v == mText) return;
			mText = v;
			MarkAsChanged();
		}
	}

	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); MarkAsChanged(); } }
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

/// <summary>A sprite atlas: the list of its sprites and the material that would draw them.</summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] Material material;

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }
	public Material spriteMaterial { get { return material; } set { material = value; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in mSprites)
			if (sd != null && sd.name == name) return sd;
		return null;
	}
}

/// <summary>A panel: the draw order of its widgets and, when it clips, the visible rectangle.</summary>
public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] float mAlpha = 1f;

	public Clipping clipping = Clipping.None;
	/// <summary>Center (x, y) and size (z = width, w = height) of the clipped area in the panel's space.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 400f);

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public float width { get { return GetViewSize().x; } }

	/// <summary>The visible size: the clip region when the panel clips, else the screen.</summary>
	public Vector2 GetViewSize()
	{
		if (clipping != Clipping.None) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	/// <summary>The center of the visible area in the panel's space.</summary>
	public Vector2 viewCenter
	{
		get
		{
			if (clipping != Clipping.None) return new Vector2(baseClipRegion.x + mClipOffset.x, baseClipRegion.y + mClipOffset.y);
			return mClipOffset;
		}
	}

	/// <summary>How far a rectangle (in the panel's space) must move to lie within the visible area; zero when it already does.</summary>
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector2 size = GetViewSize();
		Vector2 c = viewCenter;
		return new Vector3(ConstrainAxis(min.x, max.x, c.x - size.x * 0.5f, c.x + size.x * 0.5f),
			ConstrainAxis(min.y, max.y, c.y - size.y * 0.5f, c.y + size.y * 0.5f), 0f);
	}

	static float ConstrainAxis(float min, float max, float viewMin, float viewMax)
	{
		float contentSize = max - min, viewSize = viewMax - viewMin;
		if (contentSize > viewSize)
		{
			// Bigger than the view: its edges must cover the view.
			if (min > viewMin) return viewMin - min;
			if (max < viewMax) return viewMax - max;
			return 0f;
		}
		if (min < viewMin) return viewMin - min;
		if (max > viewMax) return viewMax - max;
		return 0f;
	}
}

/// <summary>The root of a UI: the height it scales the screen to.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

/// <summary>NGUI's draw-call cache: nothing is drawn here, so nothing is held.</summary>
public static class UIDrawCall
{
	public static void ReleaseInactive() { }
}
