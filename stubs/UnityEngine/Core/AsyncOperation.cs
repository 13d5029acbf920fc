// Stand-in for Unity's UnityEngine.AsyncOperation: a background job (here: a scene load) finished by the FrameLoop.
namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Complete()
        {
            if (isDone) return;
            progress = 1f;
            isDone = true;
        }
    }
}
