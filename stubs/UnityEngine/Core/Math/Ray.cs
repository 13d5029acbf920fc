// Stand-in for Unity's UnityEngine.Ray: Physics here has nothing to hit and nothing reads a ray's origin or direction, so none is kept.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Ray
    {
    }
}
