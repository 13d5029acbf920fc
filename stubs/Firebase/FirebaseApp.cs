// Stand-in for Firebase's Firebase.FirebaseApp and DependencyStatus: the dependency check completes at once with Available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed partial class FirebaseApp
    {
        /// <summary>Nothing to fix here: a task already completed with Available.</summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
