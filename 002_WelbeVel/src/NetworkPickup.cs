/*
 * Lets the local master player's ship collect a pickup on contact. The trigger asks the server to
 * handle the pickup by its ID, then plays the destroy effect and hands the object to
 * NetworkEventManager.DespawnPickup. The destroyed flag blocks repeat collection until the despawn
 * finishes, and time adds a two-second cooldown after each accepted contact.
 */
using DG.Tweening;
using DaldeRio.Networking;
using UnityEngine;
using WelbeVel;

public class NetworkPickup : MonoBehaviour
{
    public PickupType Type;

    public int PickupID;

    public NetworkHitEffect DestroyEffect;

    bool destroyed = false;
    /// <summary>
    /// Starts at -1 so the first contact is never held back; Despawn does not reset it.
    /// </summary>
    float time = -1;

    void OnTriggerEnter(Collider other)
    {
        if (destroyed || (time != -1 && time + 2f > Time.time))
        {
            return;
        }
        NetworkPlayerShip player = other.GetComponentInParent<NetworkPlayerShip>();
        // Only a ship this client is master of, and that is alive, can collect.
        if (player == null || !player.IsMaster || player.GetPlayerState != NetworkPlayerShip.PlayerState.Alive)
        {
            return;
        }
        time = Time.time;

        switch (Type)
        {
            case PickupType.None:
                break;
            case PickupType.Health:
            case PickupType.Firebarrel:
            case PickupType.FireWall:
                // Only these three types are sent to the server and removed locally; the other
                // listed types return with no effect.
                Singleton<NetworkGameHandler>.Instance.SendMessageToServer(30, true, PickupID);
                OnPickup(null);
                break;
            case PickupType.Repair:
            case PickupType.Armor:
            case PickupType.Speed:
            case PickupType.Failure:
                return;
            default:
                break;
        }
        
    }

    public void OnPickup(NetworkPlayerShip player)
    {
        destroyed = true;
        if (DestroyEffect != null)
        {
            DestroyEffect.gameObject.SetActive(true);

            // The despawn waits for the effect's selfDestructTime so the effect can play out.
            DOVirtual.DelayedCall(DestroyEffect.selfDestructTime, () =>
            {
                Despawn();
            });
        }
        else
        {
            Despawn();
        }
        
    }

    void Despawn()
    {
        if (DestroyEffect != null)
        {
            DestroyEffect.gameObject.SetActive(false);
        }
        // Cleared before handing the object back so the flag does not carry over if this instance
        // is active again.
        destroyed = false;
        NetworkEventManager.DespawnPickup(transform);
    }

    public class PickupData
    {
        public int ID;
        public PickupType Type;
        public Vector3 Position;

        public PickupData(int _id, PickupType _type, Vector3 pos)
        {
            ID = _id;
            Type = _type;
            Position = pos;
        }
    }
}
