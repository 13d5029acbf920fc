// Stand-in for Unity Standard Assets' UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager: only its VirtualAxis type, which CustomJoystick declares fields of.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static partial class CrossPlatformInputManager
    {
        public partial class VirtualAxis
        {
        }
    }
}
