// Stand-in for Unity's UI Graphic: the coloured base of Text and Image (nothing is drawn).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }
}
