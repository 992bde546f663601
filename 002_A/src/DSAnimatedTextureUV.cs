using UnityEngine;

/// <summary>
/// Flipbook animation that steps the material's texture offset and scale through a grid of tiles
/// over timeLength, pausing between loops.
/// </summary>
public class DSAnimatedTextureUV : MonoBehaviour
{
    public int uvAnimationTileX = 24; //Here you can place the number of columns of your sheet.
    public int uvAnimationTileY = 1; //Here you can place the number of rows of your sheet.
    public float timeLength = 10.0f; // Here you can adjust the whole duration of the Animated Sheet
    public float initialDelayTime = 0.0f; // Here you can adjust the delay before the first loop.
    public float repeatDelayTime = 1.0f; //Here you can adjust the delayed time for each loop.
    public int repeatCount = 1;
    public bool useCurve = false;
    public bool PlayOnEnable = false;
    public AnimationCurve curve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

    private float elapsedTime = 0.0f;
    private float delayTime = 0.0f;
    private int prevIndex = -1;
    private int maxIndex = 0;
    private int curIndex = 0;
    private int repeatRemained = 0;

    // Initial Function
    void Start()
    {
        PlayAnimationTextures();
    }

    private void OnEnable()
    {
        if (PlayOnEnable)
            PlayAnimationTextures();
    }

    void PlayAnimationTextures()
    {
        // For example, 24 x 1 tiles gives 24 frames, each lasting timeLength / 24.
        maxIndex = uvAnimationTileX * uvAnimationTileY;
        delayTime = initialDelayTime;
        elapsedTime = 0.0f;
        repeatRemained = repeatCount;

        // Shows the first frame during the initial delay. Without a delay, Update draws it.
        if (delayTime > 0.0f)
            UpdateTexture();
    }

    // Update function
    void Update()
    {
        // repeatCount 0 or less loops forever. Otherwise playback stops after that many loops.
        if (repeatCount > 0 && repeatRemained <= 0)
            return;

        // Uses the game's TimeManager scale, so slowing or pausing that time affects this
        // animation too.
        var deltaTime = Time.deltaTime * TimeManager.Instance.TimeScale;

        if (delayTime > 0.0f)
        {
            if (deltaTime < delayTime)
            {
                delayTime -= deltaTime;
                return;
            }

            // Time left over after the delay ends carries into playback.
            deltaTime -= delayTime;
            delayTime = 0.0f;
        }

        elapsedTime += deltaTime;

        if (useCurve)
            curIndex = (int)(curve.Evaluate(elapsedTime / timeLength) * maxIndex);
        else
            curIndex = (int)((elapsedTime * maxIndex) / timeLength);

        if (elapsedTime >= timeLength)
        {
            // Keeps the overshoot past timeLength so repeated loops do not drift.
            elapsedTime = elapsedTime % timeLength;
            curIndex = 0;
            --repeatRemained;
            delayTime = repeatDelayTime;
            return;
        }

        if (curIndex != prevIndex)
        {
            UpdateTexture();
            prevIndex = curIndex;
        }
    }

    void UpdateTexture()
    {
        // Calculate index
        Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
        var idxX = curIndex % uvAnimationTileX;
        var idxY = curIndex / uvAnimationTileX;
        // V counts from the bottom, so tile row 0 is the top row. With 2 rows, size.y is 0.5 and
        // row 0 gets offset y 0.5.
        var offset = new Vector2(idxX * size.x, 1.0f - size.y - idxY * size.y);

        // Splitting the textures into a grid form and iterates according to the index of the cell for UVs it will use.
        // By dividing the original texture into a cell by controlling UV and iterating index to use, you can implement a book or flipbook animation.
        // There is an advantage to change the animation slowly or quickly by adjusting timeLength to the inspector.
        // Apply the result using TextureOffset function.
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().material.SetTextureScale("_MainTex", size);
    }
}
