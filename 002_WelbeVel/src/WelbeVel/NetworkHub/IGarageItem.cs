/*
 * Garage hooks for select, deselect and equip; each takes an index.
 */
namespace WelbeVel.NetworkHub
{
    public interface IGarageItem
    {
        void OnSelect(int index);

        void OnDeselect(int index);

        void OnEquip(int index);
    }
}
