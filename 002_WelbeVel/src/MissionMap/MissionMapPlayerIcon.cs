using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Quests;

namespace MissionMap
{
    /// <summary>
    /// Drives the sea map's screen-space overlay each frame: player, port and settlement markers
    /// pinned to the screen edge when their target is off view, plus the escorted ally's health
    /// bar.
    /// </summary>
    public class MissionMapPlayerIcon : MonoBehaviour
    {
        public RectTransform PlayerIcon;
        public GameObject IconOffScreen;
        public GameObject IconOnScreen;
        public RectTransform PlayerArrow;
        public RectTransform PortIcon;
        public RectTransform PortArrow;

        public RectTransform SettlementIcon;
        public RectTransform SettlementArrow;

        // Ally Convoy.
        public RectTransform AllyHealthBar;
        public Image AllyHealthImage;
        public Vector3 AllyHealthOffset = new Vector3(0f, -40f, 0f);

        public GameObject SettlementOnScreen;
        public GameObject SettlementOffScreen;

        public Vector2 screenScale;

        private Transform playerTransform;
        private Transform portTransform;
        private Transform settlementTransform;
        private Transform allyTransform;
        private RectTransform canvasRect;
        private Camera mainCam;

        private CameraTarget cameraTarget;

        // Settlement.
        bool showSettlementQuest = false;
        bool showAllyHealth = false;

        private void OnEnable()
        {
            // Every += here has a matching -= in OnDisable, so a disabled or destroyed icon stops
            // receiving these events.
            MissionMapEvents.OnCameraTargetChanged += OnCameraTargetChanged;

            MissionMapEvents.OnSpawnConvoyAttackers += MissionMapEvents_OnSpawnConvoyAttackers;
            MissionMapEvents.OnRegisterAlly += MissionMapEvents_OnRegisterAlly;
            MissionMapEvents.OnDespawnAlly += MissionMapEvents_OnDespawnAlly;
            // Despawning the ally also ends the settlement marker, through OnConvoyComplete.
            MissionMapEvents.OnDespawnAlly += OnConvoyComplete;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnCameraTargetChanged -= OnCameraTargetChanged;

            MissionMapEvents.OnSpawnConvoyAttackers -= MissionMapEvents_OnSpawnConvoyAttackers;
            MissionMapEvents.OnRegisterAlly -= MissionMapEvents_OnRegisterAlly;
            MissionMapEvents.OnDespawnAlly -= MissionMapEvents_OnDespawnAlly;
            MissionMapEvents.OnDespawnAlly -= OnConvoyComplete;
        }

        /// <summary>
        /// Update uses playerTransform without a null check whenever the camera target is not
        /// World, so RequestPlayer must return the player by now.
        /// </summary>
        private void Start()
        {
            // Get necessary objects from mission map.
            playerTransform = MissionMapEvents.RequestPlayer();
            // Looked up once, by tag. With no tagged port the port marker stays hidden for this
            // icon's lifetime.
            var port = GameObject.FindGameObjectWithTag("MissionMapPort");
            if (port != null) {
                portTransform = port.transform;
            }

            // Get necessary components.
            canvasRect = PlayerIcon.transform.root.GetComponent<RectTransform>();
            mainCam = Camera.main;

            // INIT Object states:
            IconOffScreen.SetActive(false);
            IconOnScreen.SetActive(false);
        }

        private void Update()
        {
            // pos is reused by every marker below. A marker whose branch leaves it unset gets the
            // previous marker's value, and that only happens while that marker is hidden.
            Vector3 pos = new Vector2(0,0);

            // The player marker is skipped while the camera targets the world.
            // OnCameraTargetChanged hides it in that case.
            if (cameraTarget != CameraTarget.World)
            {
                // Position of the player icon on the minimap.
                Vector3 playerPos = mainCam.WorldToViewportPoint(playerTransform.position);

                // Negative z means the point is behind the camera, where the projected x,y come
                // out mirrored. Flip them back around the viewport centre.
                if (playerPos.z < 0)
                {
                    playerPos = new Vector3(1f - playerPos.x, 1f - playerPos.y, -playerPos.z);
                }

                // Map so 0,0 is in the center.
                playerPos = new Vector2(playerPos.x - 0.5f, playerPos.y - 0.5f);

                // If outside screen.
                if (Mathf.Abs(playerPos.x) > 0.5f || Mathf.Abs(playerPos.y) > 0.5f)
                {
                    IconOffScreen.SetActive(true);
                    IconOnScreen.SetActive(false);

                    // Get the longest distance from the center either on the X or the Y axis
                    // Think of it like being inside a square, you want to find the longest axis from the center.
                    if (Mathf.Abs(playerPos.x) > Mathf.Abs(playerPos.y))
                    {
                        // Scale the vector to "reach the square side" on the X axis.
                        float scale = 0.5f / Mathf.Abs(playerPos.x);
                        playerPos *= scale;
                    }
                    else
                    {
                        // Scale the vector to "reach the square side" on the Y axis.
                        float scale = 0.5f / Mathf.Abs(playerPos.y);
                        playerPos *= scale;
                    }

                    // Return the position to the gameobject's coordinates.
                    playerPos = new Vector2(playerPos.x + 0.5f, playerPos.y + 0.5f);

                    // Viewport 0..1 to canvas units around the centre. On a 1920-wide canvas x=1
                    // gives 960, then screenScale pulls edge markers inwards. The on-screen branch
                    // does not apply screenScale.
                    pos = new Vector2(((playerPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)) * screenScale.x, ((playerPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)) * screenScale.y);
                }
                else
                {
                    IconOffScreen.SetActive(false);
                    IconOnScreen.SetActive(true);

                    // Return the position to the gameobject's coordinates.
                    playerPos = new Vector2(playerPos.x + 0.5f, playerPos.y + 0.5f);

                    pos = new Vector2((playerPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f), (playerPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));
                }

                // Apply position to gameobject.
                PlayerIcon.anchoredPosition = pos;

                // Rotate the arrow accordingly to player icon position.
                float arrowAngle = 57.29578f * Mathf.Atan2(PlayerIcon.anchoredPosition.x, PlayerIcon.anchoredPosition.y); // Rad to Deg.
                PlayerArrow.eulerAngles = new Vector3(0, 0, -arrowAngle);
            }

            if (portTransform != null)
            {
                // Port.
                Vector3 portPos = mainCam.WorldToViewportPoint(portTransform.position);

                if (portPos.z < 0)
                {
                    portPos = new Vector3(1f - portPos.x, 1f - portPos.y, -portPos.z);
                }

                // Map so 0,0 is in the center.
                portPos = new Vector2(portPos.x - 0.5f, portPos.y - 0.5f);

                // If outside screen.
                if (Mathf.Abs(portPos.x) > 0.5f || Mathf.Abs(portPos.y) > 0.5f)
                {
                    // The port marker only appears when the port is off screen. On screen the port
                    // itself is visible.
                    PortIcon.gameObject.SetActive(true);

                    // Get the longest distance from the center either on the X or the Y axis
                    // Think of it like being inside a square, you want to find the longest axis from the center.
                    if (Mathf.Abs(portPos.x) > Mathf.Abs(portPos.y))
                    {
                        // Scale the vector to "reach the square side" on the X axis.
                        float scale = 0.5f / Mathf.Abs(portPos.x);
                        portPos *= scale;
                    }
                    else
                    {
                        // Scale the vector to "reach the square side" on the Y axis.
                        float scale = 0.5f / Mathf.Abs(portPos.y);
                        portPos *= scale;
                    }

                    // Return the position to the gameobject's coordinates.
                    portPos = new Vector2(portPos.x + 0.5f, portPos.y + 0.5f);

                    pos = new Vector2(((portPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)) * screenScale.x, ((portPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)) * screenScale.y);
                }
                else
                {
                    PortIcon.gameObject.SetActive(false);
                }
            }
            else if(PortIcon.gameObject.activeSelf)
            {
                PortIcon.gameObject.SetActive(false);
            }

            // Apply position to gameobject.
            PortIcon.anchoredPosition = pos;

            // Rotate the arrow accordingly to port icon position.
            float portArrowAngle = 57.29578f * Mathf.Atan2(PortIcon.anchoredPosition.x, PortIcon.anchoredPosition.y); // Rad to Deg.
            PortArrow.eulerAngles = new Vector3(0, 0, -portArrowAngle);

            // Settlement convoy quest icon.
            if (showSettlementQuest == true && settlementTransform != null)
            {
                if (SettlementIcon.gameObject.activeSelf == false)
                {
                    SettlementIcon.gameObject.SetActive(true);
                }

                Vector3 convoyPos = mainCam.WorldToViewportPoint(settlementTransform.position);

                if (convoyPos.z < 0)
                {
                    convoyPos = new Vector3(1f - convoyPos.x, 1f - convoyPos.y, -convoyPos.z);
                }

                // Map so 0,0 is in the center.
                convoyPos = new Vector2(convoyPos.x - 0.5f, convoyPos.y - 0.5f);

                // If outside screen.
                if (Mathf.Abs(convoyPos.x) > 0.5f || Mathf.Abs(convoyPos.y) > 0.5f)
                {
                    SettlementOffScreen.SetActive(true);
                    SettlementOnScreen.SetActive(false);

                    // Get the longest distance from the center either on the X or the Y axis
                    // Think of it like being inside a square, you want to find the longest axis from the center.
                    if (Mathf.Abs(convoyPos.x) > Mathf.Abs(convoyPos.y))
                    {
                        // Scale the vector to "reach the square side" on the X axis.
                        float scale = 0.5f / Mathf.Abs(convoyPos.x);
                        convoyPos *= scale;
                    }
                    else
                    {
                        // Scale the vector to "reach the square side" on the Y axis.
                        float scale = 0.5f / Mathf.Abs(convoyPos.y);
                        convoyPos *= scale;
                    }

                    // Return the position to the gameobject's coordinates.
                    convoyPos = new Vector2(convoyPos.x + 0.5f, convoyPos.y + 0.5f);

                    pos = new Vector2(((convoyPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)) * screenScale.x, ((convoyPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)) * screenScale.y);
                }
                else
                {
                    SettlementOffScreen.SetActive(false);
                    SettlementOnScreen.SetActive(true);

                    // Return the position to the gameobject's coordinates.
                    convoyPos = new Vector2(convoyPos.x + 0.5f, convoyPos.y + 0.5f);

                    pos = new Vector2((convoyPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f), (convoyPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));
                }
            }
            else if (SettlementIcon.gameObject.activeSelf)
            {
                SettlementIcon.gameObject.SetActive(false);
            }

            // Apply position to gameobject.
            SettlementIcon.anchoredPosition = pos;

            // Rotate the arrow accordingly to settlement icon position.
            float convoyArrowAngle = 57.29578f * Mathf.Atan2(SettlementIcon.anchoredPosition.x, SettlementIcon.anchoredPosition.y); // Rad to Deg.
            SettlementArrow.eulerAngles = new Vector3(0, 0, -convoyArrowAngle);

            // Settlement Ally Health.
            if (showAllyHealth && allyTransform != null)
            {
                Vector3 allyPos = mainCam.WorldToViewportPoint(allyTransform.position);

                if (allyPos.z < 0)
                {
                    allyPos = new Vector3(1f - allyPos.x, 1f - allyPos.y, -allyPos.z);
                }

                // Map so 0,0 is in the center.
                allyPos = new Vector2(allyPos.x - 0.5f, allyPos.y - 0.5f);

                // If outside screen.
                if (Mathf.Abs(allyPos.x) > 0.5f || Mathf.Abs(allyPos.y) > 0.5f)
                {
                    if (AllyHealthBar.gameObject.activeSelf)
                    {
                        AllyHealthBar.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!AllyHealthBar.gameObject.activeSelf)
                    {
                        AllyHealthBar.gameObject.SetActive(true);
                    }

                    // Return the position to the gameobject's coordinates.
                    allyPos = new Vector2(allyPos.x + 0.5f, allyPos.y + 0.5f);

                    pos = new Vector2((allyPos.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f), (allyPos.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f));

                    // Apply position to gameobject.
                    AllyHealthBar.anchoredPosition = pos + AllyHealthOffset;
                }
            }
            else if (AllyHealthBar.gameObject.activeSelf)
            {
                AllyHealthBar.gameObject.SetActive(false);
            }
        }

        private void OnCameraTargetChanged(CameraTarget target)
        {
            cameraTarget = target;

            // Hide player icon.
            if (cameraTarget == CameraTarget.World)
            {
                IconOffScreen.SetActive(false);
                IconOnScreen.SetActive(false);
            }
        }

        public void OnIconClicked()
        {
            MissionMapEvents.PlayerClicked();
        }

        public void OnPortClicked()
        {
            MissionMapEvents.PortClicked();
        }

        private void MissionMapEvents_OnSpawnConvoyAttackers(SettlementConvoyQuest item)
        {
            settlementTransform = MissionMapEvents.RequestSettlementLocation(item.DeliveryLocation);
            // An unresolved delivery location keeps the marker off.
            showSettlementQuest = settlementTransform != null;
        }

        private void MissionMapEvents_OnRegisterAlly(Transform ally)
        {
            showAllyHealth = true;
            // Fill is set only at registration. Nothing in this class updates it afterwards.
            AllyHealthImage.fillAmount = PlayerData.ConvoyHealthModifier;

            allyTransform = ally;
        }

        private void MissionMapEvents_OnDespawnAlly(Transform ally)
        {
            // Clear.
            showAllyHealth = false;
            allyTransform = null;
            AllyHealthBar.gameObject.SetActive(false);
        }

        private void OnConvoyComplete(Transform item)
        {
            // Clear.
            settlementTransform = null;
            showSettlementQuest = false;
        }
    }
}
