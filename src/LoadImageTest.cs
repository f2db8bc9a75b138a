/*
 * A button opens the gallery picker through a camera singleton. A picked image is shown in a UI
 * Image and uploaded as PNG in a form, and progress or the server reply is written into two text
 * fields. The picker's result event is subscribed in Start, so a result is only shown for picks
 * made after Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SA.Common.Pattern;
using Com.Selreria.Casino.Common;

public class LoadImageTest : MonoBehaviour {

    public Image image;
    public Text text;
    public Text text2;

    // Use this for initialization
    void Start () {
        Singleton<UM_Camera>.Instance.OnImagePicked += OnImage;
	}

    void OnImage(UM_ImagePickResult result)
    {
        if (result.IsSucceeded)
        {
            Sprite image_sprite = new Sprite();
            Texture2D image_texture = result.image;

            // The sprite covers the whole texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            image_sprite = Sprite.Create(image_texture, new Rect(0f, 0f, image_texture.width, image_texture.height), Vector2.zero);

            image.sprite = image_sprite;

            text.text = "성공입니다";

            var bytes = image_texture.EncodeToPNG();
            text2.text = "bytes.Length : " + bytes.Length;

            StartCoroutine(LoadImage(bytes));
        }
    }

    IEnumerator LoadImage(byte[] bytes)
    {
        WWWForm form = new WWWForm();
        form.AddField("userId", 30);
        form.AddBinaryData("file", bytes);

        WWW w = new WWW(Global.BASE_URL + "user/image/upload", form);
        yield return w;
        // An error string replaces the status text; otherwise the raw response body is shown.
        if (w.error != null)
            text.text = w.error;
        else
            text.text = "성공 : " + w.text;
    }

    public void PressButton()
    {
        text.text = "갤러리 불러오기";
        Singleton<UM_Camera>.Instance.GetImageFromGallery();
    }
}
