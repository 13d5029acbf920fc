/*
 * Keeps on-screen UI icons pinned to world Transforms on the mission map. A MissionMapEvents
 * registration builds each icon, either from the location's own prefab or from scratch with an
 * image, name label and quest marker, and stores it in mapIcons; a removal deactivates it and
 * drops it from the list. Every LateUpdate projects each icon's Target through the main camera
 * into the root RectTransform's space, adds the zoom-scaled offset, and fades icons near the
 * player. Zoom events update the shared scaledZoom and push it to the icons, while quest,
 * inventory and language events refresh markers and names.
 */
using System;
using System.Collections.Generic;
using static Database;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Hub;
using WelbeVel.Quests;

/*
Displays and positions map icons according to item settings and distance from center of Rect Transform.
*/

namespace MissionMap
{
    public class MissionMapIcons : MonoBehaviour
    {
        #region Inspector
        [Header("Appearance")]
        public Sprite QuestSprite;

        public Color IslandNameColor = Color.white;
        public Color SettlementNameColor = Color.white;
        public Color NameOutlineColor = Color.black;

        public float SettlementFontSizeMin = 18f;
        public float SettlementFontSizeMax = 23f;

        public float IslandFontSizeMin = 15f;
        public float IslandFontSizeMax = 20f;

        public Font SettlementNameFont;
        public Font IslandNameFont;


        /// <summary>
        /// Holds the icons in registration order; LateUpdate, zoom, quest and localization
        /// refreshes all walk this list.
        /// </summary>
        private List<MapIconUI> mapIcons = new List<MapIconUI>();
        /// <summary>
        /// Keeps the last raw zoom so a newly registered icon can be brought to the current zoom
        /// straight away.
        /// </summary>
        private float currentZoom;

        private RectTransform ViewportRect;
        private Camera mainCam;
        /// <summary>
        /// Equals 1 − ZOOM_SCALE × zoom, e.g. zoom 0 gives 1 and zoom 1 gives 0.5. Awake sets it to
        /// 0, so any layout computed before the first zoom update uses 0.
        /// </summary>
        private float scaledZoom;
        private bool mainQuestAvailable;
        /// <summary>
        /// OnNewMainQuestAvailible reads this value, so its check follows whichever location
        /// registered most recently.
        /// </summary>
        private bool constantQuestRequirement;
        /// <summary>
        /// Icons whose quest marker is forced on at registration; quest-list and inventory
        /// refreshes skip them, so the marker keeps that state.
        /// </summary>
        private HashSet<MapIconUI> constantQuestIcons = new HashSet<MapIconUI>();
        private Transform playerTransform;

        public const float ZOOM_SCALE = 0.5f;
        public const float QUEST_ITEM_SIZE = 60;
        public const float QUEST_POS_X = 0;
        public const float QUEST_POS_Y = 6;
        public const float NAME_POS_Y = 0;

        #endregion

        /// <summary>
        /// Icons are only deactivated and stay in mapIcons, so LateUpdate keeps positioning them
        /// and OnRemoveMapIcon can still find them. Called with no arguments, exclude is an empty
        /// array and every icon is hidden.
        /// </summary>
        public void DisableAllIcons(params LocationType[] exclude)
        {
            foreach (MapIconUI mapIcon in mapIcons)
            {
                if (Array.Exists(exclude, a => a == mapIcon.LocationType)) continue;
                mapIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each handler added here is removed in OnDisable; the events are static and would
        /// otherwise keep calling this component. Quest-list and main-quest updates share one
        /// handler.
        /// </summary>
        private void OnEnable()
        {
            MissionMapEvents.OnRegisterMapIcon += OnRegisterMapIcon;
            MissionMapEvents.OnRemoveMapIcon += OnRemoveMapIcon;
            HubEvents.OnQuestListUpdated += HubEvents_OnQuestListUpdated;
            HubEvents.OnMainQuestUpdated += HubEvents_OnQuestListUpdated;
            MissionMapEvents.OnCameraZoom += OnCameraZoom;
            HubEvents.OnInventoryUpated += OnInventoryUpated;
            I2.Loc.LocalizationManager.OnLocalizeEvent += SetLocalizationText;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnRegisterMapIcon -= OnRegisterMapIcon;
            MissionMapEvents.OnRemoveMapIcon -= OnRemoveMapIcon;
            HubEvents.OnQuestListUpdated -= HubEvents_OnQuestListUpdated;
            HubEvents.OnMainQuestUpdated -= HubEvents_OnQuestListUpdated;
            MissionMapEvents.OnCameraZoom -= OnCameraZoom;
            HubEvents.OnInventoryUpated -= OnInventoryUpated;
            I2.Loc.LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
        }

        void Awake()
        {
            mainCam = Camera.main;
            // Icon positions are computed in the space sized by the RectTransform on this object's
            // root.
            ViewportRect = transform.root.GetComponent<RectTransform>();
            scaledZoom = 0;
        }

        void Start()
        {
            // Read once here and used every frame in LateUpdate for the distance fade, so the
            // player provider must already be subscribed.
            playerTransform = MissionMapEvents.RequestPlayer();
        }

        private void HubEvents_OnQuestListUpdated()
        {
            // The count is cached once at the start, and null entries are skipped.
            for (int cachedIndex = mapIcons.Count, curIndex = 0; curIndex < cachedIndex; curIndex++)
            {
                MapIconUI mapIcon = mapIcons[curIndex];
                if (mapIcon == null) continue;
                bool questAvailable = QuestManager.IsLocationRequiredByQuest(mapIcon.LocationID);
                // Constant-requirement icons keep their marker no matter what QuestManager
                // reports.
                if (!constantQuestIcons.Contains(mapIcon))
                {
                    mapIcon.SetQuestActive(questAvailable);
                }
                
            }
        }

        /// <summary>
        /// The prefab path expects a MapIconUI on the prefab's root. The default path builds a
        /// DefaultMapIconUI with an Image, a name Text and Outline, and both paths then get a quest
        /// marker and the current zoom.
        /// </summary>
        void OnRegisterMapIcon(Transform iconLocation, Location location, Vector2 offset)
        {
            MapIconUI mapIconScript = null;

            //Use a different Icon prefab if supplied
            //Allows for custom icons and behaviors
            if (location.MapIconPrefab != null)
            {
                GameObject newIconPrefab = GameObject.Instantiate(location.MapIconPrefab.gameObject, transform) as GameObject;

                mapIconScript = newIconPrefab.GetComponent<MapIconUI>();
                RectTransform mapIconRect = newIconPrefab.transform as RectTransform;
                mapIconScript.Target = iconLocation;
                mapIconScript.IconSize = location.IconSize;
                mapIconScript.Offset = offset;
                mapIcons.Add(mapIconScript);
            }
            else
            {
                //Create indicator tag base
                GameObject newIconGO = new GameObject("MapIcon", typeof(RectTransform), typeof(Image));
                // Passing false keeps the new RectTransform's local values instead of adjusting
                // them to preserve its world position under this parent.
                newIconGO.transform.SetParent(transform, false);
                DefaultMapIconUI mapIconScript2 = newIconGO.AddComponent<DefaultMapIconUI>();
                mapIconScript = mapIconScript2;
                RectTransform mapIconRect = newIconGO.transform as RectTransform;
                mapIconScript2.Target = iconLocation;
                mapIconScript2.IconSize = location.IconSize;
                mapIconScript2.Offset = offset;
                // Default icons start at 50 × 50 units.
                mapIconRect.sizeDelta = new Vector2(50, 50);
                mapIcons.Add(mapIconScript2);

                //Cache components for script
                Image icon = newIconGO.GetComponent<Image>();

                mapIconScript2.Image = icon;

                //Set image components
                if (location.SpriteIcon != null)
                {
                    icon.sprite = location.SpriteIcon;
                }
                else
                {
                    // Without a sprite the image is hidden, but the icon still gets its name label
                    // and quest marker.
                    icon.enabled = false;
                }

                // Turning off raycastTarget stops icons from catching touches meant for the map
                // beneath.
                icon.raycastTarget = false;
                icon.preserveAspect = true;
                mapIconScript2.Offset = offset;

                //Create name box
                GameObject nameTextGO = new GameObject("NameText", typeof(RectTransform), typeof(Text), typeof(Outline));
                nameTextGO.transform.SetParent(newIconGO.transform);
                mapIconScript2.NameText = nameTextGO.GetComponent<Text>();

                mapIconScript2.NameText.raycastTarget = false;
                mapIconScript2.NameText.enabled = false;

                //Configure text displays by location type
                switch (location.LocationType)
                {
                    // Hub and Settlement fall through to the same settlement styling; Island gets
                    // its own, and every other type shows no name.
                    case LocationType.Hub:
                    case LocationType.Settlement:
                        mapIconScript2.DisplayName = true;
                        mapIconScript2.FontSizeMin = SettlementFontSizeMin;
                        mapIconScript2.FontSizeMax = SettlementFontSizeMax;

                        mapIconScript2.NameText.color = SettlementNameColor;
                        mapIconScript2.NameText.font = SettlementNameFont;
                        break;
                    case LocationType.Island:
                        mapIconScript2.DisplayName = true;
                        mapIconScript2.FontSizeMin = IslandFontSizeMin;
                        mapIconScript2.FontSizeMax = IslandFontSizeMax;

                        mapIconScript2.NameText.color = IslandNameColor;
                        mapIconScript2.NameText.font = IslandNameFont;
                        break;
                    default:
                        mapIconScript2.DisplayName = false;
                        break;
                }

                //If text is enabled, set it up
                if (mapIconScript2.DisplayName)
                {
                    //Name text component
                    mapIconScript2.NameText.enabled = true;
                    mapIconScript2.LocationID = location.LocationID;
                    mapIconScript2.NameText.text = GetGameplayNames.GetLocationName(location.LocationID);
                    mapIconScript2.NameText.fontSize = Mathf.RoundToInt(mapIconScript2.FontSizeMin);
                    mapIconScript2.NameText.alignment = TextAnchor.LowerCenter;
                    mapIconScript2.NameText.horizontalOverflow = HorizontalWrapMode.Overflow;
                    mapIconScript2.NameText.verticalOverflow = VerticalWrapMode.Overflow;
                    //Name rect
                    mapIconScript2.NameRect = nameTextGO.GetComponent<RectTransform>();
                    // A bottom-centre pivot makes the text grow upward from its anchored point, so
                    // it sits above the icon.
                    mapIconScript2.NameRect.pivot = new Vector2(0.5f, 0f);
                    // The x part is always 0 because NAME_POS_Y is 0; y is half the icon size
                    // times scaledZoom, e.g. size 50 at scaledZoom 1 gives 25.
                    mapIconScript2.NameRect.anchoredPosition = new Vector2(NAME_POS_Y * scaledZoom, scaledZoom * ((int)mapIconScript2.IconSize / 2f));
                    // The SetParent call above kept world position, which can leave a non-unit
                    // local scale under a scaled parent; this resets it.
                    mapIconScript2.NameRect.transform.localScale = new Vector3(1, 1, 1);
                    //Name outline
                    mapIconScript2.Outline = nameTextGO.GetComponent<Outline>();
                    mapIconScript2.Outline.effectColor = NameOutlineColor;
                }
            }

            //Set LocationID to icon
            mapIconScript.LocationType = location.LocationType;
            mapIconScript.LocationID = location.LocationID;
            mapIconScript.ShopData = location.ShopData;

            // This single flag is shared by all icons and overwritten by every registration. Quest
            // marker refreshes are gated per icon by constantQuestIcons.
            constantQuestRequirement = location.ConstantQuestRequirement;
            if (constantQuestRequirement) constantQuestIcons.Add(mapIconScript);

            //Add a quest icon if it has none
            if (mapIconScript.QuestRect == null)
            {
                //Create quest displayer
                GameObject newIconGO = new GameObject("MapIcon", typeof(RectTransform), typeof(Image));
                newIconGO.transform.SetParent(mapIconScript.transform, false);

                //Cache components for script
                RectTransform newIconRect = newIconGO.GetComponent<RectTransform>();
                Image newIconImage = newIconGO.GetComponent<Image>();

                //Set image components
                newIconImage.sprite = QuestSprite;

                // Pivot and both anchors at (1, 1) pin the marker to the icon's top-right corner,
                // and the anchored position lifts it by 6 × scaledZoom.
                newIconRect.pivot = new Vector2(1, 1f);
                newIconRect.anchorMax = new Vector2(1, 1);
                newIconRect.anchorMin = new Vector2(1, 1);

                newIconRect.sizeDelta = new Vector2(50, 50);
                newIconRect.anchoredPosition = new Vector2(QUEST_POS_X * scaledZoom, QUEST_POS_Y * scaledZoom);
                newIconImage.raycastTarget = false;
                newIconImage.preserveAspect = true;

                mapIconScript.QuestRect = newIconRect;
            }

            // Constant-requirement locations always show the marker at registration; others follow
            // QuestManager.
            if (constantQuestRequirement == true)
            {
                mapIconScript.QuestRect.gameObject.SetActive(true);
            }
            else
            {
                mapIconScript.QuestRect.gameObject.SetActive(QuestManager.IsLocationRequiredByQuest(location.LocationID));
            }

            mapIconScript.UpdateMapIcon();

            //Fixes initial zoom for new icons
            OnCameraZoom(currentZoom, mapIconScript);
        }

        /// <summary>
        /// Only the first icon whose Target matches is removed; its GameObject is deactivated, not
        /// destroyed. An unknown Transform is ignored.
        /// </summary>
        void OnRemoveMapIcon(Transform iconTransform)
        {
            int index = mapIcons.FindIndex(x => x.Target == iconTransform);
            if (index != -1)
            {
                mapIcons[index].gameObject.SetActive(false);
                mapIcons.RemoveAt(index);
            }
        }

        /// <summary>
        /// LateUpdate runs after every Update, so targets and the camera have already moved this
        /// frame before icons are placed.
        /// </summary>
        void LateUpdate()
        {
            for (int i = 0; i < mapIcons.Count; i++)
            {
                // Viewport coordinates run from 0 to 1 from the bottom-left; the depth part is
                // dropped by the Vector2 conversion.
                Vector2 viewportPos = mainCam.WorldToViewportPoint(mapIcons[i].Target.position);

                // Shifts the viewport point so that it is measured from the centre of
                // ViewportRect, e.g. width 1920 and x 0.75 gives 1440 − 960 = 480.
                Vector2 onScreenPos = new Vector2(viewportPos.x * ViewportRect.sizeDelta.x - ViewportRect.sizeDelta.x * 0.5f, viewportPos.y * ViewportRect.sizeDelta.y - ViewportRect.sizeDelta.y * 0.5f);

                (mapIcons[i].transform as RectTransform).anchoredPosition = onScreenPos + mapIcons[i].Offset * scaledZoom;

                // A squared distance under 10000 means the target is within 100 units of the
                // player, and its icon fades toward half alpha.
                if (Vector3.SqrMagnitude(playerTransform.position - mapIcons[i].Target.position) < 10000)
                {
                    // Unscaled time keeps the fade running when timeScale is 0; each frame closes
                    // a 4 × Δt fraction of the gap, about 6.7% at 60 fps.
                    mapIcons[i].SetAlpha(Mathf.Lerp(mapIcons[i].GetAlpha(), 0.5f, Time.unscaledDeltaTime * 4));
                }
                else
                {
                    mapIcons[i].SetAlpha(Mathf.Lerp(mapIcons[i].GetAlpha(), 1f, Time.unscaledDeltaTime * 4));
                }
            }
        }

        /// <summary>
        /// Updates the shared zoom state, then applies it to a single icon; registration uses this
        /// to size a new icon.
        /// </summary>
        void OnCameraZoom(float zoom, MapIconUI mapIconUI)
        {
            currentZoom = zoom;
            scaledZoom = 1 - ZOOM_SCALE * zoom;

            mapIconUI.CameraZoom(scaledZoom);
        }
        void OnCameraZoom(float zoom)
        {
            currentZoom = zoom;
            scaledZoom = 1 - ZOOM_SCALE * zoom;
            // The shared zoom values are already stored before this return, so icons registered
            // later still get the new zoom.
            if (mapIcons.Count <= 0)
                return;
            for (int i = 0; i < mapIcons.Count; i++)
            {
                OnCameraZoom(zoom, mapIcons[i]);
            }
        }

        /// <summary>
        /// Toggles the marker of the first Hub icon only, and leaves it alone when the most recent
        /// registration set the constant flag.
        /// </summary>
        void OnNewMainQuestAvailible(bool questAvailible)
        {
            mainQuestAvailable = questAvailible;
            int questIndex = mapIcons.FindIndex(x => x.LocationType == LocationType.Hub);
            if (questIndex != -1)
            {
                if (constantQuestRequirement == false)
                {
                    mapIcons[questIndex].QuestRect.gameObject.SetActive(questAvailible);
                }
            }
        }

        void OnInventoryUpated()
        {
            // Markers of constant-requirement locations keep the state registration gave them.
            for (int i = 0; i < mapIcons.Count; i++)
            {
                if (constantQuestIcons.Contains(mapIcons[i])) continue;
                // Relies on every registered icon having a QuestRect, which registration
                // guarantees.
                mapIcons[i].QuestRect.gameObject.SetActive(QuestManager.IsLocationRequiredByQuest(mapIcons[i].LocationID));
            }
        }

        private void SetLocalizationText()
        {
            for (int i = mapIcons.Count - 1; i >= 0; i--)
            {
                // Only default icons carry a NameText built here; prefab icons and those with the
                // None or Endless id are not relabelled.
                if (mapIcons[i] is DefaultMapIconUI defaultIcon && defaultIcon.LocationID != LocationID.None && defaultIcon.LocationID != LocationID.Endless)
                {
                    defaultIcon.NameText.text = GetGameplayNames.GetLocationName(defaultIcon.LocationID);
                }
            }
        }
    }
}
