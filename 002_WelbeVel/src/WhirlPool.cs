/*
 * Whirlpool trigger that, while a ship is inside, pulls it toward the centre and damages it on
 * every physics step. It also spins its visual model with chained tweens.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel;

public class WhirlPool : MonoBehaviour
{
    private Transform shipTransform;
    private float size;
    private float maxDragForce;
    private Player player;
    private Rigidbody rigid;
    private Health health;
    public float DamagePerSecond = 0.075f;

    public GameObject whirlPool;
    private Transform whirlPoolTransform;

    [Range(0, 5f)]
    public float RotateSpeed = 3;

    private bool rotating = true;
    private bool pullShip;
    
    private void Awake()
    {
        size = GetComponent<SphereCollider>().radius;
        whirlPoolTransform = whirlPool.transform;
    }


    private void OnTriggerEnter(Collider other)
    {
        // The collider's root must carry Player and Health. The pull scale is half the player's
        // Speed.
        shipTransform = other.transform.root;
        player = shipTransform.GetComponent<Player>();
        rigid = player.Rigidbody;
        health = shipTransform.GetComponent<Health>();
        maxDragForce = player.Speed * 0.5f;

        pullShip = true;
    }

    private void OnTriggerExit(Collider other)
    {
        shipTransform = null;
        player.SetPullForce(0, transform.position);
        pullShip = false;
    }

    private void PullShip()
    {
        var dragForce = CalculateDragForce();

        //calculate the force based on the distance from the player to the whirlpool
        float distanceForce = 1 - Vector3.Distance(transform.position, shipTransform.position) / size;

        //combine all the forces and multiply by the max drag force
        float force = maxDragForce * (dragForce + distanceForce);

        // For example, Speed 10 gives maxDragForce 5. A broadside ship at half the radius gets
        // drag 1.2 and distance 0.5, so the force is 8.5 and the damage is 0.6375 per step.
        health.TakeDamage(force * DamagePerSecond, ProjectileType.None, transform.position, transform);
        player.SetPullForce(force, transform.position);
    }

    private float CalculateDragForce()
    {
        Vector3 sidewaysDir = player.transform.TransformDirection(Vector3.right);
        Vector3 whirlpoolDir = transform.position - player.transform.position;

        // The dot product is ±1 when the ship lies broadside to the centre and 0 when its bow or
        // stern points at it. The 0.2 added on return keeps some pull in every case.
        float sidewaysForce = Vector3.Dot(sidewaysDir.normalized, whirlpoolDir.normalized);

        return Mathf.Abs(sidewaysForce) + 0.2f;
    }

    private void Update()
    {
        RotateWhirlPool();
    }

    private void FixedUpdate()
    {
        if (pullShip)
        {
            PullShip();
        }
    }

    #region Animations
    private void RotateWhirlPool()
    {
        if (rotating)
        {
            rotating = false;
            // The turn is split into two 180-degree tweens of RotateSpeed seconds each. The second
            // ends at 359.9 rather than 360, so its target differs from the start. RotateDone
            // snaps the angle back to 0 and re-arms the flag that Update polls.
            whirlPoolTransform.DORotate(new Vector3(0, 180, 0), RotateSpeed).SetEase(Ease.Linear).OnComplete(RotateHalfway);
        }
    }


    private void RotateHalfway()
    {
        whirlPoolTransform.DORotate(new Vector3(0, 359.9f, 0), RotateSpeed).SetEase(Ease.Linear).OnComplete(RotateDone);
    }

    private void RotateDone()
    {
        whirlPoolTransform.localEulerAngles = new Vector3(0, 0, 0);
        rotating = true;
    }
    #endregion
}
