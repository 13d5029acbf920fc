/*
 * A tutorial trigger that, once initialized, parents itself to the scene's player, five units back
 * along the player's local z axis, with no local rotation.
 */
using WelbeVel;
using WelbeVel.Tutorial;
using UnityEngine;
namespace WelbeVel.Tutorial
{
}

public class PerpendicularCheckTrigger : TutorialTrigger
{
    public void Initialize()
    {
        var player = FindObjectOfType<Player>();
        transform.SetParent(player.transform);
        transform.localPosition = new Vector3(0, 0, -5);
        transform.localEulerAngles = Vector3.zero;
    }
}
