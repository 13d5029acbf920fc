/*
 * Notification icons: DefaultIcon at 0, then mine, ship, treasure, spin wheel and gold.
 */
namespace WelbeVel.Notification
{
	public enum IconType
	{
		DefaultIcon        ,
		MineIcon           ,
		ShipIcon           ,
		TreasureIcon       ,
		SpinWheelIcon      ,
		GoldIcon           
	}
}
