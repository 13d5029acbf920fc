/*
 * Internal garage hooks; OnSelect takes a selection flag and an index.
 */
namespace WelbeVel.Garage
{
	internal interface IGarageItem
	{
		void OnSelect(bool select, int index);

		void OnDeselect();
	}
}
