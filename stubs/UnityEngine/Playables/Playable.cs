// Stand-in for Unity's UnityEngine.Playables.Playable, PlayableGraph, ScriptPlayable<T> and FrameData: a graph is a list of nodes, each node optionally carrying a PlayableBehaviour.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    /// <summary>
    /// One node of a graph (not a Unity type).
    /// </summary>
    internal sealed class PlayableNode
    {
        public PlayableBehaviour Behaviour;
    }

    public partial struct PlayableGraph
    {
        private readonly List<PlayableNode> _nodes;

        private PlayableGraph(List<PlayableNode> nodes)
        {
            _nodes = nodes;
        }

        internal static PlayableGraph CreateInternal()
        {
            return new PlayableGraph(new List<PlayableNode>());
        }

        internal PlayableNode AddNode(PlayableBehaviour behaviour)
        {
            PlayableNode node = new PlayableNode { Behaviour = behaviour };
            if (_nodes != null)
            {
                _nodes.Add(node);
            }
            return node;
        }
    }

    public partial struct Playable
    {
        internal readonly PlayableNode Node;

        internal Playable(PlayableNode node)
        {
            Node = node;
        }

        /// <summary>
        /// A node with no behaviour; inputs are not modelled.
        /// </summary>
        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            return new Playable(graph.AddNode(null));
        }
    }

    public partial struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private readonly PlayableNode _node;

        private ScriptPlayable(PlayableNode node)
        {
            _node = node;
        }

        /// <summary>
        /// Makes a new T and puts it in a node of the graph.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(graph.AddNode(new T()));
        }

        public T GetBehaviour()
        {
            return _node == null ? null : (T)_node.Behaviour;
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable._node);
        }
    }

    public partial struct FrameData
    {
        public enum EvaluationType
        {
            Evaluate = 0,
            Playback = 1
        }

        public EvaluationType evaluationType { get; internal set; }
    }
}
