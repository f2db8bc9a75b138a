using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Glint effect added at run time: a child "ShineElement" image, tilted by ShineAngle, sweeps
/// across the object Speed times per second, then waits OscillationDelay seconds.
/// </summary>
public class ComponentShine : MonoBehaviour
{
    public float Speed = 1f;
    public float OscillationDelay = 1f;
    public Sprite ShineSprite;
    public float ShineWidth = 20f;
    public int ShineAngle = 20;
    public Color ShineColor = Color.white;

    RectTransform shine;
    Image shineImage;
    float progress;
    float wait;

    void Awake()
    {
        // Made at once, so that GameAgent can find and remove it with the component.
        GameObject element = new GameObject("ShineElement");
        shine = element.AddComponent<RectTransform>();
        shineImage = element.AddComponent<Image>();
        element.transform.SetParent(transform, false);
    }

    void Start()
    {
        // The callers set the fields right after AddComponent, so they are read here.
        shineImage.sprite = ShineSprite;
        shineImage.color = ShineColor;
        shine.localRotation = Quaternion.Euler(0, 0, ShineAngle);
        shine.sizeDelta = new Vector2(ShineWidth, GetComponent<RectTransform>().sizeDelta.y);
    }

    void Update()
    {
        if (wait > 0)
        {
            wait -= Time.deltaTime;
            return;
        }

        float width = GetComponent<RectTransform>().sizeDelta.x + ShineWidth;
        progress += Speed * Time.deltaTime;
        shine.anchoredPosition = new Vector2(-width / 2 + progress * width, 0);

        if (progress >= 1)
        {
            progress = 0;
            wait = OscillationDelay;
        }
    }
}
