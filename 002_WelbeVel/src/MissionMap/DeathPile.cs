/*
 * Lets a death inventory pile on the mission map be collected once. Entering its trigger collects
 * the pile only while the map location is targeted and not colliding. Afterwards it unsubscribes
 * and deactivates itself.
 */
using UnityEngine;
using WelbeVel;

namespace MissionMap{
    [RequireComponent(typeof(TriggerObject))]
    public class DeathPile : MonoBehaviour{

        [SerializeField] public Account.DeathInventoryPile DeathPileInstance;

        private TriggerObject trigger;
        private MapLocation mapLocation;

        void Awake(){
            mapLocation = GetComponent<MapLocation>();

            trigger = GetComponent<TriggerObject>();
            trigger.OnTriggerEnterEvent += CollectDeathPile;
            trigger.SetLayer(LayerMask.NameToLayer("MapLocation"));
        }

        void CollectDeathPile(){

            if (!mapLocation.isTargeted || mapLocation.isColliding)
                return;

            DeathPileInstance.Collect();
            // Unsubscribing stops a later trigger entry from collecting the pile again.
            trigger.OnTriggerEnterEvent -= CollectDeathPile;
            gameObject.SetActive(false);
        }
    }
}
