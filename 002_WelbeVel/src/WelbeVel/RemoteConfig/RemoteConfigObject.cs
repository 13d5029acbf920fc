/*
 * Caches, per key, whether RemoteConfig reports the key enabled, along with its value. The private
 * disabled field has three states: -1 means never checked, 0 means checked but not confirmed
 * enabled, and 1 means enabled with ConfigValue stored. Only the first OnValidate call issues a
 * check; later calls answer from the cached state.
 */
using UnityEngine;
using System;

namespace WelbeVel.RemoteConfig
{
    [Serializable]
    public class RemoteConfigObject
    {
        [RemoteConfigKeyAttribute]
        public string Key;

        private int disabled = -1;
        private object configValue;

        public object ConfigValue { get { return configValue; } }

        /// <summary>
        /// IsActive turns true only after the enabled callback runs, while DidCheck turns true as
        /// soon as a check has started.
        /// </summary>
        public bool IsActive { get { return disabled > 0;  } }
        public bool DidCheck { get { return disabled != -1; } }

        public virtual void OnValidate(Action<object> callback = null, Action disabledCallback = null)
        {
            if (disabled == -1)
            {
                // Marked as 0 before the request so that repeat calls never issue a second check.
                // If the callback runs synchronously, disabled is already 1 below; otherwise
                // disabledCallback fires now.
                disabled = 0;
                RemoteConfig.CheckKeyEnabled(Key, (value) =>
                {
                    disabled = 1;
                    configValue = value;
                    if (callback != null)
                    {
                        callback(value);
                    }
                    // Subclass hook, run after the value is stored and the caller's callback has
                    // run.
                    Validated();
                });

                if(disabled == 0)
                {
                    if(disabledCallback != null)
                    {
                        disabledCallback();
                    }
                }
            }
            else if(disabled == 1)
            {
                if(callback != null)
                {
                    callback(configValue);
                }
            }
            else if(disabledCallback != null)
            {
                disabledCallback();
            }
        }

        protected virtual void Validated()
        {

        }
    }
}
