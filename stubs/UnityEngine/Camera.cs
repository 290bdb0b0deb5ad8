// Stand-in for Unity's UnityEngine.Camera: an orthographic camera's viewport and screen/world maths; renders nothing.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // Viewport in screen fractions.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private Rect PixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        public float aspect => PixelRect.height == 0f ? 0f : PixelRect.width / PixelRect.height;

        private float UnitsPerPixel => PixelRect.height == 0f ? 0f : 2f * orthographicSize / PixelRect.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect p = PixelRect;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - p.x - p.width / 2f) * UnitsPerPixel, c.y + (position.y - p.y - p.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect p = PixelRect;
            Vector3 c = transform.position;
            float pixelsPerUnit = UnitsPerPixel == 0f ? 0f : 1f / UnitsPerPixel;
            return new Vector3(p.x + p.width / 2f + (position.x - c.x) * pixelsPerUnit, p.y + p.height / 2f + (position.y - c.y) * pixelsPerUnit, position.z - c.z);
        }
    }
}
