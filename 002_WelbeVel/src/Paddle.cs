/*
 * Exposes HitWater, whose only effect is writing a debug log message.
 */
using UnityEngine;
using WelbeVel.Utility;

public class Paddle : MonoBehaviour
{
    public void HitWater()
    {
        Debug.Log("Hellooooooooo");
    }
}
