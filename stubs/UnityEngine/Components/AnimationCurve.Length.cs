// Stand-in for Unity's UnityEngine.AnimationCurve.length: the number of keys (RewardManager reads it to tell an empty curve from a set one).
namespace UnityEngine
{
    public partial class AnimationCurve
    {
        public int length
        {
            get { return m_Keys.Length; }
        }
    }
}
