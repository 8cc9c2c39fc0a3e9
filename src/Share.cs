using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Screen captures for the share sheet and the gallery, taken at the end of the frame so the
/// screen is fully drawn.
/// </summary>
public class Share : MonoBehaviour
{
    public void OnShareTextWithImage(string text, string imgName, RectTransform rect)
    {
        StartCoroutine(shareTextWithImage(text, imgName, rect));
    }

    public void OnSaveImage(string path, string imgName)
    {
        StartCoroutine(saveImage(path, imgName));
    }

    IEnumerator shareTextWithImage(string text, string imgName, RectTransform rect)
    {
        yield return new WaitForEndOfFrame();

        // The area under rect, in screen pixels.
        Rect area = rect.rect;
        Vector3 pos = rect.position;
        Texture2D tex = new Texture2D((int)area.width, (int)area.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(pos.x + area.x, pos.y + area.y, area.width, area.height), 0, 0);
        tex.Apply();

        string file = Path.Combine(Application.persistentDataPath, imgName + ".png");
        File.WriteAllBytes(file, tex.EncodeToPNG());
        ShareSheet.Share(text, file);
    }

    IEnumerator saveImage(string path, string imgName)
    {
        yield return new WaitForEndOfFrame();

        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        PhotoGallery.SaveImage(tex.EncodeToPNG(), path, imgName);
        VToast.showEvent.OnNext(LanguageController.GetString("saved"));
    }
}
