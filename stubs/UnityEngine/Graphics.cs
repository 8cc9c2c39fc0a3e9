// Stand-in for Unity's textures, sprites, cameras, line renderers and canvas groups (UnityEngine).
// Nothing is drawn: screen captures read blank pixels, and PNG encoding hands on to StbImageWriteSharp.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mip chain are ignored, so every texture here holds full RGBA Color pixels
        /// and encodes with alpha, whereas Unity keeps the requested format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Coordinates outside the texture are clamped to its edge.</summary>
        public Color GetPixel(int x, int y) => pixels[Clamp(y, height) * width + Clamp(x, width)];
        public void SetPixel(int x, int y, Color color) => pixels[Clamp(y, height) * width + Clamp(x, width)] = color;
        static int Clamp(int v, int size) => v < 0 ? 0 : v >= size ? size - 1 : v;

        /// <summary>Reads the screen: nothing is rendered, so the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // Row 0 of a texture is its bottom row; a PNG starts at the top.
                    Color c = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    bytes[i] = (byte)(c.r * 255);
                    bytes[i + 1] = (byte)(c.g * 255);
                    bytes[i + 2] = (byte)(c.b * 255);
                    bytes[i + 3] = (byte)(c.a * 255);
                }
            using (var stream = new MemoryStream())
            {
                new ImageWriter().WritePng(bytes, width, height, ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public Vector4 border { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0,
            SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { texture = texture, textureRect = rect, border = border };
    }

    public sealed class Camera : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public sealed class LineRenderer : Component
    {
        public string sortingLayerName = "";
        public int sortingOrder;
        [SerializeField] Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }
}
