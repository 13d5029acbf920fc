using System;
using UnityEngine;

namespace WelbeVel.SpinTheWheel
{
    /// <summary>
    /// The prize wheel's spin counter, kept in SecurePlayerPrefs under SaveKey (two spins when
    /// nothing is stored yet). Rewards add spins to a wheel in the scene through SpinCount and
    /// SaveSpin; code that edits the stored count directly calls LoadSpin to refresh it. Each
    /// spin used (the count going down) raises OnSpin.
    /// </summary>
    public class DailySpin : MonoBehaviour
    {
        public const int DefaultSpinCount = 2;

        /// <summary>
        /// Raised once per spin used, with the wheel that used it.
        /// </summary>
        public static event Action<DailySpin> OnSpin;

        protected int _spinCount = DefaultSpinCount;

        protected virtual string SaveKey
        {
            get { return "SpinTheWheel_SpinCount"; }
        }

        public int SpinCount
        {
            get { return _spinCount; }
            set
            {
                int used = _spinCount - value;
                _spinCount = value;
                for (int i = 0; i < used; i++)
                {
                    OnSpin?.Invoke(this);
                }
            }
        }

        protected virtual void Awake()
        {
            LoadSpin();
        }

        public void LoadSpin()
        {
            _spinCount = SecurePlayerPrefs.GetInt(SaveKey, DefaultSpinCount);
        }

        public void SaveSpin()
        {
            SecurePlayerPrefs.SetInt(SaveKey, _spinCount);
            SecurePlayerPrefs.Save();
        }
    }
}
