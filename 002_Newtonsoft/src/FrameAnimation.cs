/*
 * Loops an Image through a sprite array on a fixed real-time interval. It starts on a random
 * frame. When the rotate field is set, it also gives the image a random start angle and a random
 * constant spin.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameAnimation : MonoBehaviour
{
    public Sprite[] sprite;
    /// <summary>
    /// 帧间隔
    /// </summary>
    public float interval = 0.15f;
    private Image image;
    public Vector2 rotate;

    private float rotation;
    private float currentFrameTime;
    private int currentFrame;

    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
        image.SetNativeSize();

        // A random start frame keeps several copies from animating in step.
        currentFrame = Random.Range(0, sprite.Length);

        if (rotate != Vector2.zero)
        {
            transform.Rotate(new Vector3(0, 0, Random.Range(0, 360)));
            // The spin is applied in degrees per rendered frame, so its speed depends on frame
            // rate.
            rotation = Random.Range(rotate.x, rotate.y);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (rotation != 0)
        {
            transform.Rotate(new Vector3(0, 0, rotation));
        }

        // Unscaled time keeps the animation running when Time.timeScale is 0.
        currentFrameTime += Time.unscaledDeltaTime;

        // An empty array never advances the animation, which also keeps the index below from going
        // out of range.
        if (currentFrameTime >= interval && sprite.Length > 0)
        {
            currentFrameTime = 0;

            currentFrame++;
            if (currentFrame >= sprite.Length)
            {
                currentFrame = 0;
            }

            image.sprite = sprite[currentFrame];
            image.SetNativeSize();
        }
    }
}
