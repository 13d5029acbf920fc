/*
 * Keeps an enemy status panel pinned over one target ship on a screen-space canvas, or clamped to
 * the screen edge with a direction arrow when the ship is out of view. Unlike its base, it gets
 * its target through SetTarget rather than the target-changed event, and it destroys itself when
 * that target is reported killed or removed. The container stays hidden for the first 0.1 seconds
 * after Awake. After that, LateUpdate rescales the panel by camera distance and converts the
 * target's viewport position to canvas coordinates each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.UI;

public class EnemyStatusFollow : EnemyStatus {
    [SerializeField]
    private GameObject OnScreenUI;
    [SerializeField]
    private GameObject OffScreenUI;
    /// <summary>
    /// Fraction of the canvas half-size used for off-screen placement, keeping the edge marker
    /// inside the border: on a 1920 by 1080 canvas, 0.89 and 0.67 put it at most about 854 and 362
    /// units from the centre.
    /// </summary>
    public Vector2 screenScale = new Vector2(0.89f,0.67f);
    [SerializeField]
    private RectTransform DirectionalArrow;

    private Transform targetTransform;
    private RectTransform thisRect, scaleRect, canvasRect;
    private Camera curCam;
    private Vector3 screenPos = Vector3.zero; 
    private Vector3 localScale = Vector3.one;
    private Vector3 pos;
    private bool init;

    /// <summary>
    /// World offset added to the target position before projecting; SetTarget replaces it with the
    /// ship's StatusUIOffset when a ShipInfo is found.
    /// </summary>
    public Vector3 verticaloffset = new Vector3(0f, -5f, 0f);
    private bool isVisible = true;

    protected override void Awake()
    {
        base.Awake();
        thisRect = GetComponent<RectTransform>();
        canvasRect = thisRect.root.GetComponent<RectTransform>();
        scaleRect = OnScreenUI.GetComponent<RectTransform>();
        curCam = Camera.main;
        init = false;
        Container.SetActive(false);
        // Until this delayed call sets init, target changes keep the container hidden.
        DOVirtual.DelayedCall(0.1f, EnableContainer);
    }

    private void EnableContainer()
    {
        Container.SetActive(true);
        init = true;
    }

    /// <summary>
    /// Replaces the base handlers without calling them: all four events lead to
    /// EventManager_OnEnemyKilled, and OnDisable removes the same four.
    /// </summary>
    protected override void OnEnable()
    {
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
        EventManager.OnAllyKilled += EventManager_OnEnemyKilled;
        EventManager.OnCompanionKilled += EventManager_OnEnemyKilled;
        EventManager.OnEnemyRemoved += EventManager_OnEnemyKilled;
    }
    protected override void OnDisable()
    {
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnAllyKilled -= EventManager_OnEnemyKilled;
        EventManager.OnCompanionKilled -= EventManager_OnEnemyKilled;
        EventManager.OnEnemyRemoved -= EventManager_OnEnemyKilled;
    }

    void LateUpdate()
    {
        float dist = Vector3.Distance(curCam.transform.position, targetTransform.localPosition);

        // Scale falls from 1 to 0.4 as distance grows: a distance of 200 or less gives 1, 475
        // gives 1 - 275/550 = 0.5, and 530 or more is clamped to 0.4.
        float curScale = 1 - Mathf.Clamp((dist - 200) / (650 - 100), 0f, .6f);
        localScale.x = curScale;
        localScale.y = curScale;

        scaleRect.localScale = localScale;
        Vector3 pos = new Vector2(0, 0); ;

        var viewportPos = curCam.WorldToViewportPoint(targetTransform.position + verticaloffset);
        // A point behind the camera projects mirrored, so it is flipped back and its depth made
        // positive to keep the marker on the correct side.
        if (viewportPos.z <0)
            viewportPos = new Vector3(1f - viewportPos.x, 1f - viewportPos.y, -viewportPos.z);

        viewportPos = new Vector2(viewportPos.x - 0.5f, viewportPos.y - 0.5f);

        // After centring, the visible screen spans -0.5 to 0.5 on each axis, so anything outside
        // that range is off screen.
        if (Mathf.Abs(viewportPos.x) > 0.5f || Mathf.Abs(viewportPos.y) > 0.5f)
        {
            OffScreenUI.SetActive(true);
            OnScreenUI.SetActive(false);

            // The larger axis is scaled to exactly 0.5, which pushes the point onto the screen
            // border in the same direction: centred (1.0, 0.25) becomes (0.5, 0.125), then (1.0,
            // 0.625) after uncentring.
            if (Mathf.Abs(viewportPos.x) > Mathf.Abs(viewportPos.y))
            {
                var multiplier = 0.5f / Mathf.Abs(viewportPos.x);
                viewportPos *= multiplier;
            }
            else
            {
                var multiplier = 0.5f / Mathf.Abs(viewportPos.y);
                viewportPos *= multiplier;
            }

            viewportPos = new Vector2(viewportPos.x + 0.5f, viewportPos.y + 0.5f);

            // Viewport 0..1 is mapped to canvas units around the centre and then pulled inward by
            // screenScale.
            pos = new Vector2((viewportPos.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f) * screenScale.x, (viewportPos.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f) * screenScale.y);
        }
        else
        {
            OffScreenUI.SetActive(false);
            OnScreenUI.SetActive(true);

            viewportPos = new Vector2(viewportPos.x + 0.5f, viewportPos.y + 0.5f);

            pos = new Vector2(viewportPos.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPos.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
            
        }

        thisRect.anchoredPosition = pos;

        // Atan2(x, y) measures the angle from straight up, clockwise positive; negating it for the
        // z rotation turns an upward-drawn arrow toward the panel's direction from the canvas
        // centre.
        var angle = (Mathf.Rad2Deg * Mathf.Atan2(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y));
        DirectionalArrow.eulerAngles = new Vector3(0, 0, -angle);
    }

    public void SetTarget(Transform target)
    {
        targetTransform = target;
        EventManager_OnTargetChanged(target);

        var s = target.GetComponentInChildren<ShipInfo>();
        if (s != null)
            verticaloffset = s.StatusUIOffset;
    }

    /// <summary>
    /// Shared handler for the kill, ally, companion and removal events; the panel removes itself
    /// only when the reported transform is its own target.
    /// </summary>
    private void EventManager_OnEnemyKilled(Transform enemy)
    {
        if(enemy == targetTransform)
        {
            Cleanup();
        }
    }

    private void Cleanup()
    {
        Destroy(this.gameObject);
    }

    protected override void EventManager_OnTargetChanged(Transform item)
    {
        base.EventManager_OnTargetChanged(item);
        if (!init)
        {
            Container.SetActive(false);
        }
    }
}
