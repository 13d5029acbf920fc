/*
 * Adds ten collected gems to the gem mine on each click.
 */
using UnityEngine;
using WelbeVel.GemMine;

public class AddGemsCheat : MonoBehaviour
{
    public void OnClick()
    {
        GemMineCollectedGems.AddCollectedGem(10);
    }

}
