/*
 * Shows a ship preview in the hub menu as an IGarageItem. Selecting an index spawns that ship's
 * prefab under Container once and caches it, and later selections reactivate the cached ship.
 * FixedUpdate sways and bobs Container. Selection also exposes the ship's PlayerShipData and
 * ShipInfo.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;

namespace WelbeVel.NetworkHub
{
    public class MenuPlayer : MonoBehaviour, IGarageItem
    {
        public Transform Container;

        public PlayerShipData PlayerShipData { get; protected set; }
        public ShipInfo PlayerShipInfo { get; protected set; }
        private Transform _transform;
        public Transform Transform { get { return _transform; } }
        private Vector3 screenPos;
        public Vector3 ScreenPos { get { return screenPos; } }

        private ShipObject curShip;
        private Dictionary<int, ShipObject> spawnedShips = new Dictionary<int, ShipObject>();

        private void OnEnable()
        {
            _transform = transform;
        }

        private void Start()
        {
            // The screen position is computed once, from localPosition, and is not updated if the
            // object moves later.
            screenPos = Camera.main.WorldToScreenPoint(_transform.localPosition);
        }

        protected void FixedUpdate()
        {
            // Nested cosines of time give a slow, irregular sway: about ±1.2 degrees for angle1
            // and ±1 degree for angle2.
            float angle1 = Mathf.Cos(Mathf.Cos(Time.time * 0.2f) * 2 + Mathf.Cos(Time.time * 0.2f)) * 1.2f;
            float angle2 = (Mathf.Cos(-Mathf.Cos(Time.time * 0.2f) * 2 + Mathf.Cos(Time.time * 0.1f)));
            float angle3 = (Mathf.Cos(-Mathf.Cos(Time.time * 0.2f) * 2 + Mathf.Cos(Time.time * 0.1f)));

            Container.localRotation = Quaternion.Euler(new Vector3(angle1, angle2, 0));
            // A small cosine offset is added each physics step, so the height rises and falls
            // rather than holding one offset.
            Container.position += new Vector3(0, Mathf.Cos(Time.time * 0.4f) * 0.003f, 0);
        }

        public void OnSelect(int index)
        {
            ShipObject shipObj;

            // Create or activate the Ship
            if (!spawnedShips.TryGetValue(index, out shipObj))
            {
                Database.Ship item = Database.Instance.GetShip(index);
                GameObject newShip = GameObject.Instantiate(item.Prefab, Container);
                Transform newShipTransform = newShip.transform;

                newShipTransform.localPosition = Vector3.zero;
                newShipTransform.localEulerAngles = Vector3.zero;

                shipObj = newShip.GetComponent<ShipObject>();
                spawnedShips.Add(index, shipObj);
            }
            else
            {
                shipObj.GameObject.SetActive(true);
            }

            // The cast requires the ship's ShipData to be a PlayerShipData.
            this.PlayerShipData = (PlayerShipData)shipObj.ShipData;
            this.PlayerShipInfo = shipObj.ShipInfo;
            curShip = shipObj;
        }

        public void OnDeselect(int index)
        {
            // Hides curShip, the ship selected last, whatever index is passed in.
            SetSails(false);
            curShip.GameObject.SetActive(false);
        }

        public void OnEquip(int index)
        {
            SetSails(true);
        }

        /// <summary>
        /// Empty hook that subclasses override to show or hide sails on equip and deselect.
        /// </summary>
        public virtual void SetSails(bool value)
        {

        }
    }
}
