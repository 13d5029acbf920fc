using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    /// <summary>
    /// Most importand collection for the Effect pool, but also the most complicated script.
    /// This should be added on a Gameobject only once in a screen, most likely in a battle screen. Also add as child gameObject with any script whats inherited with <see cref="EffectHandlerBase"/>
    /// </summary>
    public class EffectHandlerCollection : MonoBehaviour
    {
        /// <summary>
        /// The default debug state, this will also be used when calling the Instantiation() without parameters.
        /// </summary>
        public const bool DefaultDebugState = true;

        protected bool _isDebugging;
        /// <summary>
        /// Null until Instantiation runs; guarded methods then log through DebugLog and return
        /// instead of acting.
        /// </summary>
        protected Dictionary<int, IEffectHandler> _effectHandlers;

        public virtual int Count
        {
            get
            {
                // Returns 0 before Instantiation rather than throwing.
                return _effectHandlers == null ? 0 : _effectHandlers.Count;
            }
        }

        /// <summary>
        /// Instantiation this collection
        /// </summary>
        public void Instantiation()
        {
            // DefaultDebugState is true, so this overload turns logging on.
            Instantiation(DefaultDebugState);
        }

        /// <summary>
        /// Instantiation this collection
        /// </summary>
        /// <param name="debugState">Set the debug state</param>
        public void Instantiation(bool debugState)
        {
            // Re-instantiating empties the old dictionary before replacing it, so handlers
            // registered earlier are dropped.
            if (_effectHandlers != null)
            {
                Clear();
            }

            _effectHandlers = new Dictionary<int, IEffectHandler>();
            SetDebug(debugState);
        }

        /// <summary>
        /// Add a Effect trigger
        /// </summary>
        public void Add(int id, IEffectHandler effectHandler)
        {
            // Requires Instantiation first: the dictionary is read here before CheckState runs. A
            // duplicate id is logged and ignored, keeping the first handler.
            if (_effectHandlers.ContainsKey(id))
            {
                DebugLog("The provided id is already known, please use a different id");
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers.Add(id, effectHandler);
        }

        /// <summary>
        /// Remove a effect trigger
        /// </summary>
        /// <param name="id"></param>
        public void Remove(int id)
        {
            if (!CheckID(id))
            {
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers.Remove(id);
        }

        /// <summary>
        /// Remove all effects
        /// </summary>
        public void Clear()
        {
            // Empties the dictionary but keeps it, so the collection stays instantiated.
            if (!CheckState())
            {
                return;
            }

            _effectHandlers.Clear();
        }

        /// <summary>
        /// Is this trigger playing
        /// </summary>
        /// <param name="id">EffectPool id</param>
        /// <returns></returns>
        public bool IsPlaying(int id)
        {
            if (!CheckID(id))
            {
                return false;
            }

            if (!CheckState())
            {
                return false;
            }

            // Reports the handler's own IsPlaying; for EffectHandler a paused effect reads false.
            return _effectHandlers[id].IsPlaying;
        }

        /// <summary>
        /// Start playing the effect on the LTW of the effect trigger or the set new position and rotation.
        /// </summary>
        public void Play(int id)
        {
            if (!CheckID(id))
            {
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers[id].Play();
        }

        /// <summary>
        /// Start playing the effect on the giving position and keep the rotation.
        /// </summary>
        /// <param name="position"></param>
        public void Play(int id, Vector3 position)
        {
            if (!CheckID(id))
            {
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers[id].Play(position);
        }

        /// <summary>
        /// Start playing the effect on the giving position and combine it with the rotation.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="rotation"></param>
        public void Play(int id, Vector3 position, Quaternion rotation)
        {
            if (!CheckID(id))
            {
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers[id].Play(position, rotation);
        }

        /// <summary>
        /// Pause the effect, this will freeze the particular effect.
        /// <para>In this state particular effect keeps servoing. Use  Stop() to kill the effect</para>
        /// </summary>
        public void Pause(int id)
        {
            if (!CheckID(id))
            {
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers[id].Pause();
        }

        /// <summary>
        /// Stop the selected effect, this will kill the effect
        /// </summary>
        public void Stop(int id)
        {
            if (!CheckID(id))
            {
                return;
            }

            if (!CheckState())
            {
                return;
            }

            _effectHandlers[id].Stop();
        }

        /// <summary>
        /// Starts playing on all effect triggers
        /// </summary>
        public void PlayAll()
        {
            if (!CheckState())
            {
                return;
            }

            // Each Play(key) repeats the id and state checks. Handlers must not add or remove ids
            // here while these loops run, or the Dictionary enumeration throws.
            foreach (var item in _effectHandlers)
            {
                Play(item.Key);
            }
        }

        /// <summary>
        /// Pause all triggers
        /// </summary>
        public void PauseAll()
        {
            if (!CheckState())
            {
                return;
            }

            foreach (var item in _effectHandlers)
            {
                Pause(item.Key);
            }
        }

        /// <summary>
        /// Stop all triggers
        /// </summary>
        public void StopAll()
        {
            if (!CheckState())
            {
                return;
            }

            foreach (var item in _effectHandlers)
            {
                Stop(item.Key);
            }
        }

        /// <summary>
        /// Count the alive effects, alive effects can be alive and in a pause state
        /// </summary>
        public int CountAlive(int id)
        {
            // No id or state check here: an unknown id throws KeyNotFoundException, and calling
            // before Instantiation throws NullReferenceException.
            return _effectHandlers[id].CountAlive;
        }

        /// <summary>
        /// Set the debug state.
        /// </summary>
        public void SetDebug(bool debugState)
        {
            _isDebugging = debugState;
        }

        /// <summary>
        /// Debug a effect collection log message. This message will be debugged only if _isDebugging is set to true.
        /// </summary>
        /// <param name="message"></param>
        protected void DebugLog(string message)
        {
            if (_isDebugging)
            {
                // Uses Unity rich-text tags: this object's name in orange, the message in bold.
                Debug.Log(string.Format("<color=orange>{0}</color> - <b>{1}</b>", this, message));
            }
        }

        /// <summary>
        /// Reads the dictionary directly, so every caller that runs CheckID before CheckState needs
        /// Instantiation to have happened.
        /// </summary>
        protected bool CheckID(int id)
        {
            if (!_effectHandlers.ContainsKey(id))
            {
                DebugLog("The provided id is not known, are you sure this id is added?");
                return false;
            }

            return true;
        }

        protected bool CheckState()
        {
            if (_effectHandlers == null)
            {
                DebugLog("EffectHandler dictionary is null, did you called any Instantiation method?");
                return false;
            }

            return true;
        }
    }
}
