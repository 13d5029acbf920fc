/*
 * A named, coloured group of UIButtons that SlotAndKeyManager can create and look up; on Awake it
 * resets its own scale to one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.UI.SK
{
    [System.Serializable]
    public class SlotAndKeyGroup : MonoBehaviour
    {
        public string Name;
        public Color Color;
        public bool UseEffect;
        public List<UIButton> Group = new List<UIButton>();

        private void Awake()
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

        private void Start()
        {
        }
    }
}
