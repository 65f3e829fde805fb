// Stand-in for UnityEngine.RectTransformUtility (Unity engine): screen points against a rect's plain world position.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera, rotation and scale are ignored and the result is always true, unlike Unity,
        /// which projects through the camera onto the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 position = rect.position;
            localPoint = new Vector2(screenPoint.x - position.x, screenPoint.y - position.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 localPoint;
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out localPoint);
            return rect.rect.Contains(localPoint);
        }
    }
}
