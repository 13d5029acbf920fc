/*
 * Shows a message entry for a limited time: SetMessage makes it visible and starts a fade that
 * waits 10 seconds, fades out over 3, then calls OnRemove, marks the entry free and hides it.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeVel.Messages
{
    public abstract class MessageEntry : MonoBehaviour
    {
        protected bool _inUse = false;

        public System.Action OnRemove;

        public CanvasGroup CanvasGroup;

        private GameObject _gameObject;

        public bool InUse => _inUse;

        protected virtual void OnEnable()
        {
            _gameObject = gameObject;
        }

        public virtual void SetMessage(Message _message)
        {
            _inUse = true;
            CanvasGroup.alpha = 1;
            this.gameObject.SetActive(true);
            // Stops a running fade so that a reused entry is not hidden early.
            CanvasGroup.DOKill();
            DoReset();
        }

        private void DoReset()
        {
            CanvasGroup.DOFade(0, 3).SetDelay(10).OnComplete(() =>
            {
                OnRemove();
                _inUse = false;
                this.gameObject.SetActive(false);
            });
        }
    }
}
