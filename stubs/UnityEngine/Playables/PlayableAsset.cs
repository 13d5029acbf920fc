// Stand-in for Unity's UnityEngine.Playables.PlayableAsset: an asset that makes a playable for a graph.
namespace UnityEngine.Playables
{
    public abstract partial class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        /// <summary>
        /// Unbounded unless the asset says otherwise, as in Unity.
        /// </summary>
        public virtual double duration
        {
            get { return double.PositiveInfinity; }
        }
    }
}
