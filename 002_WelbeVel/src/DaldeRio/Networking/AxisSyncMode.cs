/*
 * Axes to sync, None (0) to AxisXYZ (7); values count up, so they are not bit flags.
 */
namespace DaldeRio.Networking
{
	public enum AxisSyncMode
	{
		None,
		AxisX,
		AxisY,
		AxisZ,
		AxisXY,
		AxisXZ,
		AxisYZ,
		AxisXYZ
	}
}
