/*
 * Current IO activity: None (0), Loading, or Saving.
 */
namespace WelbeVel.IO
{
	public enum IOState
	{
		None,
		Loading,
		Saving
	}
}
