using UnityEngine;

namespace WelbeVel.UI
{
    /// <summary>
    /// Where an opened menu goes among its siblings. None leaves it where it is.
    /// </summary>
    [System.Serializable]
    public class SiblingIndexInfo
    {
        public SiblingIndexType Type;

        /// <summary>
        /// Used only with Custom.
        /// </summary>
        public int Index;

        /// <summary>
        /// A null target is ignored.
        /// </summary>
        public void SetSibling(Transform target)
        {
            if (target == null)
                return;

            switch (Type)
            {
                case SiblingIndexType.Last:
                    target.SetAsLastSibling();
                    break;
                case SiblingIndexType.First:
                    target.SetAsFirstSibling();
                    break;
                case SiblingIndexType.Custom:
                    target.SetSiblingIndex(Index);
                    break;
            }
        }
    }
}
