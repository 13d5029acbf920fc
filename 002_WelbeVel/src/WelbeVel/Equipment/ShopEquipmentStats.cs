/*
 * Shows damage, health and speed values in the shop, and hides each stat row whose value is zero.
 */
namespace WelbeVel.Equipment
{
    public class ShopEquipmentStats : EquipmentStats
    {
        protected override void Refresh()
        {
            Damage.SetMainText(_damage);
            Health.SetMainText(_health);
            Speed.SetMainText(_speed);
            Damage.Container.SetActive(_damage != 0);
            Health.Container.SetActive(_health != 0);
            Speed.Container.SetActive(_speed != 0);
        }
    }
}
