// Stand-in for Unity's UnityEngine.Animator: holds its parameters and speed; no animation is evaluated.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class Animator : Behaviour
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();

        public float speed { get; set; } = 1f;

        /// <summary>The CRC-32 of the name, as an id for states and parameters.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            return unchecked((int)~crc);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        /// <summary>Nothing to play: there are no animation states.</summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
        }

        public void StopPlayback()
        {
        }

        /// <summary>
        /// The trigger stays set, since no transition ever consumes it; in Unity a transition
        /// resets the trigger when it fires.
        /// </summary>
        public void SetTrigger(string name)
        {
            m_Triggers.Add(StringToHash(name));
        }

        public void SetBool(string name, bool value)
        {
            SetBool(StringToHash(name), value);
        }

        public void SetBool(int id, bool value)
        {
            m_Bools[id] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[StringToHash(name)] = value;
        }
    }
}
