// Stand-in for Unity's UnityEngine.UI.Image: holds its sprite, fill amount and display settings.
namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>
        /// Kept between 0 and 1, as in Unity.
        /// </summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public bool preserveAspect { get; set; }
    }
}
