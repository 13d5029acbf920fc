/*
 * Applies UI variations held in remote-config objects. When validated, each DyanimcUIElement
 * activates its Activate objects, deactivates its Deactivate objects and assigns each swap sprite
 * to its target image. Start calls OnValidate on Halloween first and then on each Holidays entry
 * in array order.
 */
using UnityEngine;
using WelbeVel.RemoteConfig;
using UnityEngine.UI;

public class DynamicUI : MonoBehaviour {

    [System.Serializable]
    public class DyanimcUIElement : RemoteConfigObject
    {
        public GameObject[] Activate = new GameObject[0];
        public GameObject[] Deactivate = new GameObject[0];


        [System.Serializable]
        public class SpriteSwap
        {
            public Image Target;
            public Sprite SwapSprite;
        }

        public SpriteSwap[] SpriteSwaps = new SpriteSwap[0];
        
        /// <summary>
        /// Activation runs before deactivation, so an object listed in both arrays ends up
        /// inactive. Every SpriteSwap needs a Target assigned.
        /// </summary>
        protected override void Validated()
        {
            int length = Activate.Length;
            for (int i = 0; i < length; ++i)
            {
                Activate[i].SetActive(true);
            }
            
           length = Deactivate.Length;
            for (int i = 0; i < length; ++i)
            {
                Deactivate[i].SetActive(false);
            }

            length = SpriteSwaps.Length;
            for (int i = 0; i < length;++i)
            {
                SpriteSwap swp = SpriteSwaps[i];
                swp.Target.sprite = swp.SwapSprite;

                
            }
        }
    }

    public DyanimcUIElement Halloween;
    public DyanimcUIElement[] Holidays;

    private void Start()
    {
        // Because Holidays are processed after Halloween, a holiday entry touching the same
        // objects or images overrides Halloween's result.
        Halloween.OnValidate();
        int length = Holidays.Length;
        for(int i = 0; i < length;++i)
        {
            Holidays[i].OnValidate();
        }
    }

}
