/*
 * Map ship that reports itself active or inactive as it is enabled or disabled, and that opens its
 * configured menu pointed at itself.
 */
using WelbeVel;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;
using MissionMap;

public class CustomMapShip : MapShip
{
    [MenuName] public string MissionMenu;

    protected override void OnEnable()
    {
        base.OnEnable();
        SetShipActive(true);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        MissionMapEvents.ShipBecameInactive(transform);
        SetShipActive(false);
    }

    public override void LoadMissionMenu()
    {
        MenuInfo menu = MenuManager.Instance.GetMenuInfo(MissionMenu, true);

        IWorldUITarget WorldUITarget = menu.MenuRect.GetComponent<IWorldUITarget>();

        // A menu that follows a world object is aimed at this ship before it opens; any other menu
        // opens unchanged.
        if (WorldUITarget != null)
        {
            WorldUITarget.Target = transform;
        }
        MenuManager.Instance.OpenMenu(menu, true, true);
    }
}
