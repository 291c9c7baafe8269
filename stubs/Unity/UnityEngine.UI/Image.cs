// Stand-in for Unity's UI Image: holds its sprite, override sprite and colour.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
        private Sprite m_OverrideSprite; // not serialized, so Instantiate does not copy it (as in Unity)

        /// <summary>The sprite shown: the override when set, else sprite (as in Unity).</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        /// <summary>Sizes the RectTransform to the shown sprite's pixel size.</summary>
        public void SetNativeSize()
        {
            var rt = (RectTransform)transform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = overrideSprite.rect.size;
        }
    }
}
