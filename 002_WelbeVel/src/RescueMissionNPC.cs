/*
 * Holds one spawned ship still until its encounter starts. The constructor records the ship's
 * speeds, disables its behaviour tree and freezes it. EnableBehavior and ContinueNPC later restore
 * movement, rotation and cones.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class RescueMissionNPC
{
    private BehaviorTree tree;
    private Enemy enemy;
    private float oldSpeed, oldRotationSpeed, oldDamage;
    private GameObject cones;

    public RescueMissionNPC(BehaviorTree tree, Enemy enemy)
    {
        this.tree = tree;
        this.enemy = enemy;

        oldSpeed = enemy.Speed;
        oldRotationSpeed = enemy.RotationSpeed;

        tree.enabled = false;
        // Requires a ConeSize child, whose object is hidden while the ship is frozen.
        cones = enemy.GetComponentInChildren<ConeSize>().gameObject;
        FreezeNPC();
    }

    public void EnableBehavior()
    {
        tree.enabled = true;
    }

    public void FreezeNPC()
    {

        enemy.Speed = 0;
        enemy.RotationSpeed = 0;
        cones.SetActive(false);
    }
    public void ContinueNPC()
    {
        
        enemy.Speed = oldSpeed;
        enemy.RotationSpeed = oldRotationSpeed;
        cones.SetActive(true);
    }
}
