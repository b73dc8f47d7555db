// Stand-in for Unity's 2D rendering (UnityEngine): Sprite, Texture2D, Renderer, SpriteRenderer and
// an orthographic Camera. Nothing is drawn; a SpriteRenderer counts as visible while its bounds
// (one unit times its scale) overlap the main camera's view, and leaving it sends OnBecameInvisible.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Renderer : Behaviour
    {
        [NonSerialized] internal bool wasVisible;

        internal static void CheckVisibility()
        {
            Camera camera = Camera.main;
            if (camera == null)
                return;
            Vector3 center = camera.transform.position;
            float halfHeight = camera.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
            foreach (SpriteRenderer renderer in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled))
            {
                Vector3 position = renderer.transform.position, size = renderer.transform.lossyScale;
                bool visible = Math.Abs(position.x - center.x) < halfWidth + Math.Abs(size.x) / 2 &&
                               Math.Abs(position.y - center.y) < halfHeight + Math.Abs(size.y) / 2;
                if (renderer.wasVisible && !visible)
                {
                    renderer.wasVisible = false;
                    Engine.SendToObject(renderer.gameObject, "OnBecameInvisible");
                }
                renderer.wasVisible = visible;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.enabled);
    }
}
