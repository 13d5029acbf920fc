/*
 * Shows the model for a hub building's current level and its construction state, driven by a
 * MenuBaseData. While enabled it listens to the data's upgrade events, builds the model for the
 * current level and shows construction if build time remains. Each frame it calls CheckUpgrade on
 * the data. On OnUpgrade the level's prefab replaces the old instance as a child at zero local
 * position and rotation, with construction hidden. SetConstruction acts only on the current
 * instance, so a flag sent before any model exists is dropped.
 */
using UnityEngine;
using WelbeVel.Effects;
using WelbeVel.UI;

namespace WelbeVel.Hub
{
    public class Building : MonoBehaviour
    {
        [Header("Building")]
        [SerializeField]
        protected SettlementBuilding[] buildings;

        public MenuBaseData menuData;
        protected SettlementBuilding currentBuilding;

        protected GameObject currentBuildingObject;
        /// <summary>
        /// -1 means nothing is built yet, so the first UpdateBuilding call for level 0 is not
        /// skipped as unchanged.
        /// </summary>
        protected int curLevel = -1;

        protected virtual void OnEnable()
        {
            if (menuData != null)
            {
                menuData.OnUpgrade += OnUpgrade;
                menuData.OnUpgradeStarted += SetConstruction;
                UpdateBuilding(menuData.GetLevel());
                // Comes after UpdateBuilding, whose own SetConstruction(false) would otherwise
                // hide a construction still in progress.
                SetConstruction(menuData.GetCurrentBuildTime() > 0);
            }
        }

        protected virtual void OnDisable()
        {
            if (menuData != null)
            {
                menuData.OnUpgrade -= OnUpgrade;
                menuData.OnUpgradeStarted -= SetConstruction;
            }
        }

        public virtual void Update()
        {
            if (menuData != null)
            {
                menuData.CheckUpgrade();
            }
        }

        protected virtual void SetConstruction(bool active)
        {
            if (currentBuilding != null && currentBuilding.construction != null)
            {
                currentBuilding.SetConstructionActive(active);
            }
        }

        protected virtual void OnUpgrade()
        {
            if (menuData != null)
            {
                UpdateBuilding(menuData.GetLevel());
            }
        }

        protected virtual void UpdateBuilding(int currentLevel)
        {

            // Skips a rebuild for an unchanged level, and a level past the array or with an empty
            // slot keeps the previous model; e.g. with 3 prefabs, level 3 leaves the level 2 model
            // shown.
            if (curLevel == currentLevel || currentLevel >= buildings.Length || buildings[currentLevel] == null)
            {
                return;
            }

            if (currentBuildingObject != null)
            {
                Destroy(currentBuildingObject);
            }
            SettlementBuilding newBuilding = Instantiate(buildings[currentLevel], gameObject.transform);
            currentBuildingObject = newBuilding.gameObject;

            currentBuildingObject.SetActive(true);
            currentBuildingObject.transform.localPosition = Vector3.zero;
            currentBuildingObject.transform.localRotation = Quaternion.identity;
            currentBuilding = newBuilding;
            curLevel = currentLevel;
            // A freshly built level starts without construction; OnUpgradeStarted can turn it on
            // again.
            SetConstruction(false);
        }
    }
}
