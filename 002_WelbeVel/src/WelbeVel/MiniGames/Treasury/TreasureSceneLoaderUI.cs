/*
 * Static entry points queue treasure rewards on the single instance and then load the
 * "TreasureRoom" scene additively, or reuse it if it is already loaded. While that scene shows,
 * the main scene's canvases, camera and menu are switched off and the opening animation plays.
 * When the animation finishes, the scene is unloaded, those items are restored and every collected
 * callback fires once. A non-empty _treasureRewards list marks a request in progress, and the
 * array overloads refuse new requests while it is. When CanLoadTreasureScene is false, the rewards
 * are dropped and the callback runs at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using Random = System.Random;

namespace WelbeVel.MiniGames.Treasury
{
    public class TreasureSceneLoaderUI : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Set in Awake; the most recently awakened loader becomes the target of every static call.
        /// </summary>
        public static TreasureSceneLoaderUI Instance;

        public GameObject Window;

        [Header("Events")]

        public UnityEvent StartLoading;
        public UnityEvent LoadingFinish;
        public UnityEvent UnLoadTreasureScene;

        /// <summary>
        /// When false, requests skip the scene: the queued rewards are discarded and the caller's
        /// callback runs immediately.
        /// </summary>
        public static bool CanLoadTreasureScene = true;

        protected AsyncOperation _sceneAsync;

        /// <summary>
        /// Rewards waiting for the animation; it is emptied once the animation starts, which lets
        /// the next request through.
        /// </summary>
        protected List<TreasureReward> _treasureRewards = new List<TreasureReward>();

        /// <summary>
        /// Callbacks added by each accepted request; they are invoked together after the scene
        /// unloads, then cleared.
        /// </summary>
        protected Action _OnComplete;

        protected Camera _mainCamera;
        protected Canvas[] _canvas;
        #endregion

        public static bool OpenTreasure(TreasureInfo Treasures, Action onComplete = null)
        {
            if (Instance == null)
            {
                Debug.LogError("Treasure Scene Instance is null!");
                return false;
            }

            if (Instance._treasureRewards.Count != 0)
            {
                return false;
            }

            // A null treasure counts as nothing to show: the callback runs and the call still
            // reports success.
            if (Treasures == null)
            {
                onComplete?.Invoke();
                return true;
            }
            OpenTreasure(new[] { Treasures }, onComplete);
            return true;
        }

        public static bool OpenTreasure(TreasureInfo[] rewards, Action onComplete = null)
        {
            if (Instance == null)
            {
                foreach (var info in rewards)
                {
                    int nrOfTimes = Mathf.Max(info.Amount, 1);
                    for (int i = 0; i < nrOfTimes; i++)
                    {
                        TreasureReward item = new TreasureReward();
                        item.TreasureInfo = Database.Instance.GlobalTreasuryItems.GetNewFixed(info.Name, false, info.CustomLevel);
                        item.Rewards = Database.Instance.GlobalTreasuryItems.OpenTreasure(item.TreasureInfo);
                    }
                }

                return false;
            }

            if (Instance._treasureRewards.Count != 0)
            {
                return false;
            }

            if (rewards == null || rewards.Length == 0)
            {
                onComplete?.Invoke();
                return true;
            }

            foreach (TreasureInfo info in rewards)
            {
                // An Amount of 0 or less still yields one chest; an Amount of 3 yields three
                // separately generated rewards.
                int nrOfTimes = Mathf.Max(info.Amount, 1);
                for (int a = 0; a < nrOfTimes; a++)
                {
                    TreasureReward item = new TreasureReward();
                    item.TreasureInfo = Database.Instance.GlobalTreasuryItems.GetNewFixed(info.Name, false, info.CustomLevel);
                    item.Rewards = Database.Instance.GlobalTreasuryItems.OpenTreasure(item.TreasureInfo);
                    Instance._treasureRewards.Add(item);
                }
            }

            // The rewards are already generated at this point, so turning scene loading off still
            // rolls them, then discards them.
            if (!CanLoadTreasureScene)
            {
                Instance._treasureRewards.Clear();
                onComplete?.Invoke();
            }
            else
            {
                if (onComplete != null)
                {
                    Instance._OnComplete += onComplete.Invoke;
                }

                // The listener removes itself in OnTreasureSceneLoadingFinish, so each accepted
                // request adds it exactly once.
                Instance.LoadingFinish.AddListener(Instance.OnTreasureSceneLoadingFinish);
                Instance.LoadScene();
            }

            return true;
        }

        public static bool OpenTreasure(TreasureReward[] reward, Action onComplete = null)
        {
            if (Instance == null)
            {
                Debug.LogError("Treasure Scene Instance is null!");
                return false;
            }

            if (Instance._treasureRewards.Count != 0)
            {
                return false;
            }

            if (reward == null)
            {
                onComplete?.Invoke();
                return true;
            }

            if (!CanLoadTreasureScene)
            {
                Instance._treasureRewards.Clear();
                onComplete?.Invoke();
            }
            else
            {
                // The caller's array is copied into the queue element by element; a zero-length
                // array still triggers a load.
                Instance._treasureRewards.AddRange(reward);

                if (onComplete != null)
                {
                    Instance._OnComplete += onComplete.Invoke;
                }

                Instance.LoadingFinish.AddListener(Instance.OnTreasureSceneLoadingFinish);
                Instance.LoadScene();
            }

            return true;
        }

        /// <summary>
        /// Returns nothing and, unlike the other overloads, does not refuse while a request is
        /// pending: the reward joins it and is shown by its load.
        /// </summary>
        public static void OpenTreasure(TreasureReward reward, Action onComplete = null)
        {
            if (Instance == null)
            {
                Debug.LogError("Treasure Scene Instance is null!");
                return;
            }

            if (reward ==null)
            {
               onComplete?.Invoke();
                return;
            }

            if (!CanLoadTreasureScene)
            {
                Instance._treasureRewards.Clear();
                onComplete?.Invoke();
            }
            else
            {
                Instance._treasureRewards.Add(reward);

                if (onComplete != null)
                {
                    Instance._OnComplete += onComplete.Invoke;
                }

                if (Instance._treasureRewards.Count == 1)
                {
                    Instance.LoadingFinish.AddListener(Instance.OnTreasureSceneLoadingFinish);
                    Instance.LoadScene();
                }
            }
        }

        protected virtual void Awake()
        {
            Instance = this;
           
        }

        protected virtual void Start()
        {
            _mainCamera = Camera.main;
        }

        /// <summary>
        /// Called with false, this switches off every canvas not tagged "TreasureCanvas", with its
        /// GraphicRaycaster, as well as the main camera with its AudioListener and the MenuManager.
        /// The main scene then neither draws nor takes UI clicks behind the treasure room, and true
        /// restores them.
        /// </summary>
        protected virtual void SetEnableSceneItems(bool value)
        {
            // Canvases are searched each call rather than cached, so ones created since the last
            // call are included.
            _canvas = FindObjectsOfType<Canvas>();
            if (_canvas != null)
            {
                foreach (var item in _canvas)
                {
                    if (item != null && !item.gameObject.CompareTag("TreasureCanvas"))
                    {
                        item.enabled = value;
                        var caster = item.GetComponent<GraphicRaycaster>();
                        if (caster != null)
                        {
                            caster.enabled = value;
                        }
                    }
                }
            }

            if (_mainCamera != null)
            {
                _mainCamera.enabled = value;
                var audioListener = _mainCamera.GetComponent<AudioListener>();
                if (audioListener != null)
                    audioListener.enabled = value;
            }

            if (MenuManager.Instance != null)
            {
                MenuManager.Instance.enabled = value;
            }
        }

        protected void LoadScene()
        {
            // If the room is still loaded, the finish event is raised at once and the loading
            // window is never shown.
            if (SceneManager.GetSceneByName("TreasureRoom").isLoaded)
            {
                LoadingFinish?.Invoke();
                return;
            }

            Window.SetActive(true);
            _sceneAsync = SceneManager.LoadSceneAsync("TreasureRoom", LoadSceneMode.Additive);

            StartCoroutine(SceneSceneLoading());
        }

        protected void UnloadLoadScene()
        {
            SceneManager.UnloadSceneAsync("TreasureRoom");

            UnLoadTreasureScene?.Invoke();
        }

        protected IEnumerator SceneSceneLoading()
        {
            // The loop polls once per frame until the additive load reports done, and only then
            // raises LoadingFinish and hides the window.
            StartLoading?.Invoke();

            while (!_sceneAsync.isDone)
            {
                yield return null;
            }

            LoadingFinish?.Invoke();
            Window.SetActive(false);
        }

        protected void OnTreasureSceneLoadingFinish()
        {
            // The listener is removed before doing work, so a later LoadingFinish for another
            // request doesn't replay this one.
            LoadingFinish.RemoveListener(OnTreasureSceneLoadingFinish);

            SetEnableSceneItems(false);
            // The completion order matters: the room is unloaded first, then the main scene is
            // re-enabled, then the callbacks run, so the callers see the restored scene.
            OpenTreasureAnimation.PlayTreasureAnim(_treasureRewards, () =>
                                             {
                                                 UnloadLoadScene();
                                                 SetEnableSceneItems(true);
                                                 _OnComplete?.Invoke();
                                                 _OnComplete = null;
                                             });
             // Emptying the queue here reopens the Count checks in the OpenTreasure overloads for
             // the next request.
             _treasureRewards.Clear();
        }
    }
}
