/*
 * Lays out one placeholder WaveDummy per wave in a horizontal scroll container and keeps real
 * WaveButtons only on the dummies near the viewport, recycling them as the user scrolls. Awake
 * creates the dummies and, 0.1 seconds later, a trailing spacer. SetDummiesInView fills the pool
 * for the current scroll position, and OnScrollMoved then adds one button at the edge being
 * revealed and removes one from the opposite edge. The pool is kept in left-to-right order, while
 * firstElementOutsideOfRange and LastElementOutsideOfRange mark the next dummies to draw on either
 * side. Subclasses supply the wave count, dummy sizes, button creation and button setup through
 * the virtual hooks.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace WelbeVel.Endless
{
    public class DummyScroll : MonoBehaviour
    {
        [Header("Helpers")]
        public WaveDummy DummyPrefab;
        public RectTransform Container;
        public RectTransform Viewport;
        public ScrollRect ScrollRect;
        public RectTransform Spacer;

        /// <summary>
        /// Index i holds the dummy for wave i, matching its CurrentIndex.
        /// </summary>
        private WaveDummy[] Dummies;
        /// <summary>
        /// Stays -1 until Awake has built the dummies, so until then GetDummy returns null and
        /// SetCurrentWave ignores every wave.
        /// </summary>
        private int dummyCount = -1;

        protected virtual int waveCount => 10;

        protected int screenSize;
        protected int lastX;

        /// <summary>
        /// Buttons currently drawn, ordered left to right: pool[0] sits on the leftmost drawn dummy
        /// and the last item on the rightmost.
        /// </summary>
        private List<WaveButton> pool = new List<WaveButton>();

		protected WaveDummy firstElementOutsideOfRange;
		protected WaveDummy LastElementOutsideOfRange;
        protected Vector3 scrollPos;

		protected virtual void Awake()
		{
            ScrollRect.onValueChanged.AddListener(OnScrollMoved);

			int count = waveCount;
            // Viewport width in whole pixels, used as the right edge by the visibility checks.
            screenSize = (int) Viewport.rect.width;

            WaveDummy dummy;
            List<WaveDummy> dummies = new List<WaveDummy>();

            for(int i = 0; i < count; i++)
            {
                dummy = Instantiate(DummyPrefab, Container);
                dummy.CurrentIndex = i;
                dummy.Size = GetSizeForDummy(i);

                dummies.Add(dummy);
            }

            Dummies = dummies.ToArray();
            dummyCount = count;

            // The spacer is added 0.1 seconds later through DOTween; it is instantiated after
            // every dummy, so it becomes the container's last child.
            DOVirtual.DelayedCall(0.1f, () => { SetDummies(); });
        }

        protected virtual void Start()
        {
			scrollPos.y = Container.localPosition.y;
        }

        protected virtual void OnScrollMoved(Vector2 change)
        {
            // A falling container x means the content moved left, revealing items on the right
            // side.
            bool right = (Container.localPosition.x - scrollPos.x) < 0;
			scrollPos.x = Container.localPosition.x;

            foreach(WaveButton item in pool)
            {
                item.OnScrollMoved();
            }

            if(right && LastElementOutsideOfRange != null)
            {
                // Once the dummy just past the right edge comes within the viewport width, the
                // leftmost button is dropped and its dummy becomes the next one to redraw on the
                // left. The revealed dummy then gets a button appended to the pool.
                if(LastElementOutsideOfRange.PosX - LastElementOutsideOfRange.Size + scrollPos.x < screenSize)
                {
                    firstElementOutsideOfRange = pool[0].Dummy;
                    RemoveButton(firstElementOutsideOfRange.Target);
                    DrawButtonOnDummy(LastElementOutsideOfRange, right);

                    int lastIndex = LastElementOutsideOfRange.CurrentIndex + 1;
                    // Null past the final wave stops further right-side drawing.
                    LastElementOutsideOfRange = lastIndex < Dummies.Length ?
                                                   Dummies[lastIndex] : null;
                }

                // Returning here means one scroll event never moves both edges.
                return;
            }

            if(!right && firstElementOutsideOfRange != null)
            {
                // When the dummy just past the left edge comes back into view, the rightmost
                // button is removed only if its dummy has fully left the right edge. The revealed
                // dummy then gets a button inserted at the front of the pool.
                if(firstElementOutsideOfRange.PosX + firstElementOutsideOfRange.Size + scrollPos.x > 0)
                {
                    WaveDummy lastDummy = pool[pool.Count - 1].Dummy;

                    if(lastDummy.PosX - lastDummy.Size + scrollPos.x > screenSize)
                    {
                        LastElementOutsideOfRange = lastDummy;
                        RemoveButton(LastElementOutsideOfRange.Target);
                    }

                    DrawButtonOnDummy(firstElementOutsideOfRange, right);

                    int firstIndex = firstElementOutsideOfRange.CurrentIndex - 1;
                    // Null before wave 0 stops further left-side drawing.
                    firstElementOutsideOfRange = firstIndex >= 0 ? Dummies[firstIndex] : null;
                }
            }
        }
                
        /// <summary>
        /// Rebuilds the pool from scratch for the current scroll, estimating positions instead of
        /// reading them: x starts at 300 and each dummy adds 160 plus its Size. Example with scroll
        /// 0, sizes of 10 and a width of 800: dummies sit at 300, 470, 640 and 810. The first three
        /// are drawn; dummy 3's check gives 970, which passes 800, so it is drawn too, dummy 4
        /// becomes LastElementOutsideOfRange, and the walk stops.
        /// </summary>
        protected virtual void SetDummiesInView()
        {
            int poolCount = pool.Count;
            WaveDummy dummy;

            bool inRange = false;

            firstElementOutsideOfRange = null;
            LastElementOutsideOfRange = null;

            lock(pool)
            {
                for(int i = 0; i < poolCount; i++)
                {
                    // Base RemoveButton deletes the button from the pool, so pool[0] moves on with
                    // each pass; the Clear after the loop empties whatever remains.
                    RemoveButton(pool[0]);
                }
            }

            pool.Clear();
            poolCount = Dummies.Length;

            // Positive scroll positions count as 0.
            float scroll = scrollPos.x > 0 ? 0 : scrollPos.x;
            float currentX = 300;
            const float buttonSize = 320f / 2;

            for(int i = 0; i < poolCount; i++)
            {
                dummy = Dummies[i];

                if(!inRange)
                {
                    // If it's at the start of the screen
                    if(currentX + buttonSize + scroll > 0)
                    {
                        inRange = true;

                        if(i > 0)
                        {
                            // The dummy just before the first visible one is the next to draw when
                            // scrolling back left.
                            firstElementOutsideOfRange = Dummies[i - 1];
                        }
                    }

                    else
                    {
                        currentX += buttonSize + dummy.Size;
                        continue;
                    }
                }

                // If it's at the end of the screen
                if(currentX + buttonSize + scroll > screenSize)
                {
                    if(i + 1 < waveCount)
                    {
                        LastElementOutsideOfRange = Dummies[i + 1];
                    }

                    else
                    {
                        // The last wave has no next dummy, so it marks itself.
                        LastElementOutsideOfRange = dummy;
                    }

                    DrawButtonOnDummy(dummy);
                    return;
                }

                currentX += buttonSize + dummy.Size;
                DrawButtonOnDummy(dummy);
            }
        }

        protected void SetCurrentWave(int wave)
        {
            // Ignores negative waves and any wave above dummyCount; a wave equal to dummyCount
            // falls into the branch below.
            if(wave < 0 || wave > dummyCount) return;

            WaveDummy dummy;

            // A wave at or past waveCount refreshes only the final dummy's button, if one is
            // drawn.
            if(wave >= waveCount)
            {
                if(wave - 1 < waveCount)
                {
                    dummy = Dummies[wave - 1];

                    if(dummy.Target != null)
                    {
                        SetWaveButton(dummy.Target, wave - 1);
                    }
                }

                return;
            }

            // Update the current dummy
            dummy = Dummies[wave];

            // Both refreshes happen only when this wave's dummy has a drawn button; otherwise the
            // previous wave's button is skipped too.
            if(dummy.Target != null)
            {
                SetWaveButton(dummy.Target, wave);

                // Update the previous dummy
                if(dummy.CurrentIndex - 1 >= 0)
                {
                    dummy = Dummies[dummy.CurrentIndex - 1];

                    if(dummy.Target != null)
                    {
                        SetWaveButton(dummy.Target, dummy.CurrentIndex);
                    }
                }
            }
        }

        protected void RefreshWave(int wave)
        {
            // There is no bounds check here, so wave must be a valid index into Dummies.
            WaveDummy dummy = Dummies[wave];

            if(dummy.Target != null)
            {
                SetWaveButton(dummy.Target, wave);
            }
        }

        #region Base Methods

        /// <summary>
        /// Add the button to the dummy and sets up the button's values
        /// </summary>
        private void DrawButtonOnDummy(WaveDummy dummy, bool right = true)
        {
            WaveButton button = GetButtonForDummy(dummy);

            // Appending or prepending keeps the pool in the left-to-right order that OnScrollMoved
            // reads through pool[0] and the last item.
            if(right)
            {
                pool.Add(button);
            }

            else
            {
                pool.Insert(0, button);
            }

            // Links are set both ways so scroll handling can go from a pooled button to its dummy
            // and back.
            dummy.Target = button;
            button.Dummy = dummy;
            button.OnScrollMoved();

            SetWaveButton(button, dummy.CurrentIndex);
        }

        protected virtual void SetWaveButton(WaveButton button, int wave)
        {
        }

        private void SetDummies()
        {
            RectTransform spacer =
                Instantiate(Spacer, Container);
            spacer.sizeDelta = new Vector2(500, 100);

            OnDummiesSet();
        }

        /// <summary>
        /// Called once per dummy from Awake with the dummy's index; the base gives every dummy a
        /// size of 10.
        /// </summary>
        protected virtual int GetSizeForDummy(int reward)
        {
            return 10;
        }

        /// <summary>
        /// Subclasses provide the button; DrawButtonOnDummy uses the result without a null check.
        /// </summary>
        protected virtual WaveButton GetButtonForDummy(WaveDummy dummy)
        {
            return null;
        }

        /// <summary>
        /// Overrides that skip this removal leave the button in the pool, which OnScrollMoved and
        /// SetDummiesInView read by position.
        /// </summary>
        protected virtual void RemoveButton(WaveButton button)
        {
            pool.Remove(button);
        }

        protected virtual WaveDummy GetDummy(int index)
        {
            if(index < 0 || index >= dummyCount)
            {
                return null;
            }

            return Dummies[index];
        }
        #endregion
        protected virtual int GetFirstWaveInView()
        {
            // Returns -1 when nothing is drawn; otherwise returns the wave of the leftmost button.
            if(pool.Count == 0)
            {
                return -1;
            }

            return pool[0].CurrentWave;
        }

        protected virtual void OnDummiesSet()
        {
        }
    }
}
