// Stand-in for Unity's UnityEngine.AI.NavMesh, NavMeshHit, NavMeshPath and NavMeshPathStatus: the whole world counts as walkable, so a sample is the point itself and a path is a straight line.
namespace UnityEngine.AI
{
    public static partial class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Every point lies on the stand-in nav mesh, so the nearest one is the point itself.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        /// <summary>
        /// A mesh that covers everything has no edge: nothing is found and the hit holds the source.
        /// </summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return false;
        }

        /// <summary>
        /// The path is the straight line from source to target.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }

    public partial struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed partial class NavMeshPath
    {
        private Vector3[] _corners = new Vector3[0];

        public NavMeshPath()
        {
            status = NavMeshPathStatus.PathInvalid;
        }

        public Vector3[] corners
        {
            get { return (Vector3[])_corners.Clone(); }
        }

        public NavMeshPathStatus status { get; private set; }

        internal void SetStraight(Vector3 from, Vector3 to)
        {
            _corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }

        internal void Clear()
        {
            _corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }
}
