/*
 * Shows one map marker's UI: it keeps a pool of quest-category icons toggled to match a requested
 * set, scales itself with camera zoom and fades through an optional CanvasGroup. The target, shop
 * data, offset, size and location fields are plain properties, and UpdateMapIcon is an empty hook
 * for subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Hub;
using WelbeVel.Tools;

public class MapIconUI : MonoBehaviour {
    [Header("MapIconUI")]
    public CanvasGroup CanvasGroup;
    public MinMax ZoomScale;
    public RectTransform QuestRect;
    public GameObject QuestIconPrefab;

    public class QuestIcon {
        public Image Icon;
        public QuestCategoryType QuestCategory;
    }

    public Transform Target { get; set; }
    public ShopData ShopData { get; set; }

    public Vector2 Offset { get; set; }

    public MapIconSize IconSize { get; set; }
    public LocationType LocationType { get; set; }
    public LocationID LocationID { get; set; }

    protected List<QuestIcon> _questIcons = new List<QuestIcon>();

    public virtual void UpdateMapIcon() {
    }

    /// <summary>
    /// First pass shows icons whose category is requested and hides the rest. Second pass creates
    /// an icon for each requested category still unmatched. Icons are only hidden, never destroyed,
    /// so the pool grows to every category ever requested. Example: pool {A,B}, request {B,C}: A
    /// hidden, B shown, C created. A repeated category creates one icon only, because the new icon
    /// is added to matchedQuests.
    /// </summary>
    public virtual void SetQuestIcon(QuestCategoryType[] questCategory) {
        List<QuestIcon> matchedQuests = new List<QuestIcon>();

        for (int i = 0; i < _questIcons.Count; i++) {
            if (questCategory.Contains(_questIcons[i].QuestCategory)) {
                _questIcons[i].Icon.gameObject.SetActive(true);
                matchedQuests.Add(_questIcons[i]);
            } else {
                _questIcons[i].Icon.gameObject.SetActive(false);
            }
        }

        //Add new if we are missing
        for (int i = 0; i < questCategory.Length; i++) {
            if (matchedQuests.Find(x => x.QuestCategory == questCategory[i]) == null) {
                QuestIcon newQuestIcon = new QuestIcon();
                newQuestIcon.QuestCategory = questCategory[i];
                // New icons go under QuestRect when it is assigned, else under this object. They
                // are not activated here, so they start in the prefab's active state.
                GameObject go = Instantiate(QuestIconPrefab, QuestRect != null ? QuestRect : transform);
                newQuestIcon.Icon = go.GetComponent<Image>();
                _questIcons.Add(newQuestIcon);
                matchedQuests.Add(newQuestIcon);
            }
        }
    }

    public void SetQuestActive(bool value) {
        if(QuestRect != null) {
            QuestRect.gameObject.SetActive(value);
        }
    }

    public virtual void CameraZoom(float value) {
        // The zoom value goes through ZoomScale.Lerp and the result is applied equally to all
        // three axes.
        transform.localScale = Vector3.one * ZoomScale.Lerp(value);
    }

    public virtual void SetAlpha(float alpha) {
        // Values outside 0..1 are clamped. Without a CanvasGroup the call does nothing.
        alpha = Mathf.Clamp01(alpha);
        if (CanvasGroup != null) {
            CanvasGroup.alpha = alpha;
        }
    }

    public virtual float GetAlpha() {
        if (CanvasGroup != null) {
            return CanvasGroup.alpha;
        }
        // An icon with no CanvasGroup reads as fully transparent.
        return 0;
    }
}
