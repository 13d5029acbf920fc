// Stand-in for Unity's UnityEngine.UI.Text: holds its string and font settings.
namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        /// <summary>
        /// Null is kept as the empty string, as in Unity.
        /// </summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }
}
