// Stand-in for Unity's UnityEngine.UI graphics (Graphic, Text, Image, RawImage, Shadow/Outline, GraphicRaycaster): state only, nothing drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        Color col = Color.white;
        Material mat;

        public virtual Color color { get => col; set => col = value; }
        public virtual Material material => mat ??= new Material { name = "Default UI Material" };
        // No art sizes are known here, so the rect keeps its size.
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string txt = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public virtual string text { get => txt; set => txt = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Tiled }
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public bool fillCenter { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }

    public class GraphicRaycaster : MonoBehaviour
    {
        // Unity requires a Canvas beside the raycaster and adds it with it.
        void Awake() { if (GetComponent<Canvas>() == null) gameObject.AddComponent<Canvas>(); }
    }
}
