/*
 * Turns a UI needle toward the current maze checkpoint relative to where the player faces.
 * Checkpoints arrive through MissionMap events and an initial request in Start. Each frame the
 * needle gets a one-second DOTween rotation to the signed angle.
 */
using UnityEngine;
using DG.Tweening;

public class Compass : MonoBehaviour
{
    [SerializeField] private Transform needle;

    private Transform playerPos;

    private Transform currentCheckPoint;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        MissionMap.MissionMapEvents.OnMazeFinished += MazeFinished;
        MissionMap.MissionMapEvents.OnUpdateMazePoints += GetCheckPoint;
    }

    private void OnDisable()
    {
        MissionMap.MissionMapEvents.OnMazeFinished -= MazeFinished;
        MissionMap.MissionMapEvents.OnUpdateMazePoints -= GetCheckPoint;
    }

    private void Start()
    {
        MissionMap.MissionMapEvents.RequestMazePoints(GetCheckPoint);
    }

    private void Update()
    {
        UpdateNeedle();
    }

    private void UpdateNeedle()
    {
        if (currentCheckPoint == null)
            return;
        if (playerPos == null)
            GetPlayer();

        // Both vectors are reversed, so this is the unsigned angle between the player's facing and
        // the direction to the checkpoint.
        float angle = Vector3.Angle(-playerPos.forward, playerPos.position - currentCheckPoint.position);

        float dot = GetAngleDirection();

        // The dot with the player's left side sets the sign: a checkpoint directly left gives dot
        // 1 and +90, directly right gives -90, straight ahead gives 0.
        if (dot <= 0)
        {
            angle = -angle;
        }

        

        needle.DORotate(new Vector3(0, 0, angle), 1);
    }

    private float GetAngleDirection()
    {
        Vector3 p1 = -playerPos.right;
        Vector3 p2 = currentCheckPoint.position - playerPos.position;

        float dot = Vector3.Dot(p1.normalized, p2.normalized);

        return dot;
    }

    void GetPlayer()
    {
        playerPos = GameObject.FindGameObjectWithTag("Player").transform.root;
    }

    void ResetNeedle()
    {
        needle.DORotate(new Vector3(0, 0, 0), 2);
    }

    void MazeFinished()
    {
        Debug.Log("YOU DID IT");
    }

    void GetCheckPoint(Transform point)
    {
        currentCheckPoint = point;
    }

}
