// Stand-in for Unity's UI CanvasScaler: holds the width/height match weight (0 width .. 1 height).
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}
