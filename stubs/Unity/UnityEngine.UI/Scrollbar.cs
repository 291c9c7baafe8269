// Stand-in for Unity's UI Scrollbar: holds its scroll position in [0, 1].
namespace UnityEngine.UI
{
    public class Scrollbar : MonoBehaviour
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }
}
