/*
 * Limits clicks on an Image to its opaque pixels. The event system calls IsRaycastLocationValid
 * for each hit, and the method maps the screen point into the sprite's texture and reads that
 * pixel's alpha. Sliced images map their borders one to one and stretch only the center, while
 * other image types scale the whole rect. Start must cache the Image before the first raycast.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class CustomShapeButton : MonoBehaviour, ICanvasRaycastFilter {

    private Image _image;
    private Sprite _sprite;

    void Start ()
    {
        _image = GetComponent<Image>();
	}

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        _sprite = _image.sprite;
        var rt = (RectTransform)transform;

        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, sp, eventCamera, out localPos);

        // Moves the pivot-relative point so that (0,0) is the rect's bottom-left corner; with
        // pivot 0.5 on a 200-wide rect, x -100 becomes 0.
        var normPos = new Vector2(localPos.x + rt.pivot.x * rt.rect.width, localPos.y + rt.pivot.y * rt.rect.height);
        var rect = _sprite.textureRect;
        var rectTransform = rt.rect;

        float x, y;
        switch (_image.type)
        {
            case Image.Type.Sliced:
                {
                    var border = _sprite.border;
                    if (normPos.x < border.x)
                    {
                        x = Mathf.FloorToInt(rect.x + normPos.x);
                    }
                    else if (normPos.x > rectTransform.width - border.z)
                    {
                        x = Mathf.FloorToInt(rect.x + rect.width - (rectTransform.width - normPos.x));
                    }
                    else
                    {
                        // In the center region, the point's fraction across the stretched middle
                        // is scaled onto the sprite's middle. With borders of 10 and 10, a rect
                        // width of 200 and a sprite width of 40, normPos.x 105 gives 10 +
                        // (95/180)*20 ≈ 20.56, which floors to 20 past rect.x.
                        x = Mathf.FloorToInt(rect.x + border.x + (((normPos.x - border.x) / (rectTransform.width - border.x - border.z)) * (rect.width - border.x - border.z)));
                    }
                    if (normPos.y < border.y)
                    {
                        y = Mathf.FloorToInt(rect.y + normPos.y);
                    }
                    else if (normPos.y > rectTransform.height - border.w)
                    {
                        y = Mathf.FloorToInt(rect.y + rect.height - (rectTransform.height - normPos.y));
                    }
                    else
                    {
                        y = Mathf.FloorToInt(rect.y + border.y + (((normPos.y - border.y) / (rectTransform.height - border.y - border.w)) * (rect.height - border.y - border.w)));
                    }
                    break;
                }
            default:
                // Linear scaling: normPos.x 50 on a 200-wide rect with a 64-wide sprite gives
                // texel 16 past rect.x.
                x = Mathf.FloorToInt(rect.x + rect.width * normPos.x / rectTransform.width);
                y = Mathf.FloorToInt(rect.y + rect.height * normPos.y / rectTransform.height);
                break;
        }

        try
        {
            // GetPixel throws when the texture is not readable. In that case this component
            // destroys itself, so later raycasts are no longer filtered.
            return _sprite.texture.GetPixel((int)x, (int)y).a > 0;
        } catch (UnityException e)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return false;
        }
    }
}
