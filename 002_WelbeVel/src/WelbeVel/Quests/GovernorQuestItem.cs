/*
 * A governor quest row that stores what it shows and pushes it to its UI parts. The title,
 * objective and rank setters only keep values in fields, and nothing appears until UpdateText
 * writes them. SetState, SetStateText, SetLocked and SetRewards change the display at once. Awake
 * keeps the rank label's original colour, so UpdateText can switch between red and that colour.
 * Tier and index are plain labels that let the list tell which quest the row belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Quests
{
    /// <summary>
    /// One row of the governor's quest list: the quest's title, objective, required rank, rewards
    /// and state, with the button that starts or claims it. The row remembers which tier and which
    /// quest of the tier it shows.
    /// </summary>
    public class GovernorQuestItem : MonoBehaviour
    {
        /// <summary>
        /// The order matters: SetState uses each value's integer (InActive 0 through Finished 4) as
        /// an index into StateObjects.
        /// </summary>
        public enum GovernorQuestState
        {
            InActive,
            Available,
            Active,
            Claim,
            Finished
        }

        public Button QuestButton;
        public Text TitleText;
        public Text ObjectiveText;
        public Text RankText;
        public Text StateText;

        [Tooltip("Text shown with the state text when it is not a plain label")]
        public GameObject StateTextBackground;

        [Tooltip("Shown while the quest can't be started or claimed")]
        public GameObject LockedObject;

        [Tooltip("One object per state, in the order of GovernorQuestState")]
        public GameObject[] StateObjects;

        public Transform RewardParent;
        public Image RewardIconPrefab;

        public ParticleSystem ClaimFx;

        [Tooltip("Where the claimed rewards fly from")]
        public Transform TreasureFxTransform;

        /// <summary>
        /// Starts as white and is replaced in Awake by RankText's own colour. UpdateText uses it
        /// whenever the rank has been reached.
        /// </summary>
        protected Color _rankColor = Color.white;
        protected string _title;
        protected string _objective;
        protected string _rank;
        protected bool _rankNotReached;
        /// <summary>
        /// A pool of icons that SetRewards adds to but never shrinks. Icons past the current reward
        /// count are only hidden.
        /// </summary>
        protected readonly System.Collections.Generic.List<Image> _rewardIcons = new System.Collections.Generic.List<Image>();

        public GovernorQuestState CurrentState { get; protected set; }

        public int TierLevel { get; protected set; }

        public int ItemIndex { get; protected set; }

        public Vector3 TreasureFxLocation
        {
            get
            {
                // Falls back to the row's own position when no TreasureFxTransform is set.
                return TreasureFxTransform != null ? TreasureFxTransform.position : transform.position;
            }
        }

        public void SetState(GovernorQuestState state)
        {
            CurrentState = state;
            if (StateObjects == null)
            {
                return;
            }
            for (int i = 0; i < StateObjects.Length; i++)
            {
                if (StateObjects[i] != null)
                {
                    // Only the object at the state's index is active. For example, Claim (3) shows
                    // StateObjects[3] and hides the rest. If the array is shorter than the index,
                    // every state object is hidden.
                    StateObjects[i].SetActive(i == (int)state);
                }
            }
        }

        /// <summary>
        /// showBackground false shows the text as a plain label (Claim, In progress, ...).
        /// </summary>
        public void SetStateText(string text, bool showBackground = true)
        {
            if (StateText != null)
            {
                StateText.text = text;
            }
            if (StateTextBackground != null)
            {
                StateTextBackground.SetActive(showBackground);
            }
        }

        /// <summary>
        /// A locked row can't be pressed.
        /// </summary>
        public void SetLocked(bool locked)
        {
            if (QuestButton != null)
            {
                QuestButton.interactable = !locked;
            }
            if (LockedObject != null)
            {
                LockedObject.SetActive(locked);
            }
        }

        public void SetTierLevel(int tier)
        {
            TierLevel = tier;
        }

        public void SetIndex(int index)
        {
            ItemIndex = index;
        }

        /// <summary>
        /// A rank the player hasn't reached yet is shown in red.
        /// </summary>
        public void SetRankText(string rank, bool notReached)
        {
            // Stored only, like the title and objective. The label changes on the next UpdateText.
            _rank = rank;
            _rankNotReached = notReached;
        }

        public void SetTitleText(string title)
        {
            _title = title;
        }

        public void SetObjectiveText(string objective)
        {
            _objective = objective;
        }

        /// <summary>
        /// One icon per reward, reusing the icons made before; icons past the rewards are hidden.
        /// </summary>
        public void SetRewards(QuestReward[] rewards)
        {
            int count = rewards == null ? 0 : rewards.Length;
            for (int i = 0; i < count; i++)
            {
                // Without a prefab or a parent, no icon is made or updated.
                if (RewardIconPrefab == null || RewardParent == null)
                {
                    break;
                }
                if (i >= _rewardIcons.Count)
                {
                    // With worldPositionStays false, the new icon takes its place from the
                    // parent's layout rather than keeping its world position.
                    _rewardIcons.Add(Instantiate(RewardIconPrefab, RewardParent, false));
                }
                Image icon = _rewardIcons[i];
                // A null reward keeps its slot but hidden, so icon i always matches reward i.
                icon.gameObject.SetActive(rewards[i] != null);
                if (rewards[i] != null)
                {
                    icon.sprite = rewards[i].Icon;
                }
            }
            // For example, after five rewards a list of three leaves icons 3 and 4 hidden, ready
            // for reuse.
            for (int i = count; i < _rewardIcons.Count; i++)
            {
                _rewardIcons[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Writes the texts set by SetTitleText, SetObjectiveText and SetRankText.
        /// </summary>
        public void UpdateText()
        {
            if (TitleText != null)
            {
                TitleText.text = _title;
            }
            if (ObjectiveText != null)
            {
                ObjectiveText.text = _objective;
            }
            if (RankText != null)
            {
                RankText.text = _rank;
                // Red while the rank is not reached; otherwise the colour saved in Awake.
                RankText.color = _rankNotReached ? Color.red : _rankColor;
            }
        }

        public void PlayClaimFx()
        {
            if (ClaimFx != null)
            {
                ClaimFx.Play();
            }
        }

        protected virtual void Awake()
        {
            if (RankText != null)
            {
                // Read before any UpdateText runs, so the red colour can later be replaced by the
                // designed one.
                _rankColor = RankText.color;
            }
        }
    }
}
