/*
 * Hands out MessageEntry instances, reusing finished ones before creating new ones. AddMessage
 * asks GetMessage for an entry and fills it. Each entry's OnRemove points to RemoveMessage, which
 * counts finished entries in unusedMessages. When no entry is free and MaxMessageCount entries
 * exist, the most recently created entry is taken over instead.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WelbeVel.Messages
{
    public abstract class MessageManager : MonoBehaviour
    {
        public MessageEntry MessagePrefab;

        /// <summary>
        /// A value of -1 means there is no limit on created entries.
        /// </summary>
        public int MaxMessageCount = -1;

        private Transform _transform;
        private int messageCount = 0;
        private int unusedMessages = 0;

        private List<MessageEntry> entries = new List<MessageEntry>();

        protected virtual void OnEnable()
        {
            _transform = this.transform;
        }

        protected virtual void OnDisable()
        {

        }

        protected virtual void AddMessage(Message _message)
        {
            MessageEntry entry = GetMessage();

            entry.SetMessage(_message);
        }

        protected virtual void RemoveMessage()
        {
            unusedMessages++;
        }

        /// <summary>
        /// Gets a message that is ready to be used
        /// </summary>
        /// <returns>returns a MessageEntry that can be used and set</returns>
        protected virtual MessageEntry GetMessage()
        {
            MessageEntry entry = null;
            bool mustRestart = (MaxMessageCount != -1) && (messageCount >= MaxMessageCount);

            if (unusedMessages == 0)
            {
                if (!mustRestart)
                {
                    entry = Instantiate(MessagePrefab, _transform);
                    entry.OnRemove = RemoveMessage;
                    entries.Add(entry);
                    messageCount++;
                }
                else
                {
                    // Example: with MaxMessageCount 3 and three entries all in use, the entry at
                    // index 2 is taken over and moved to the top of the sibling order.
                    entry = entries[messageCount - 1];
                    entry.transform.SetAsFirstSibling();
                }
            }
            else
            {
                // Takes the first entry that is not in use. The counter is only lowered when such
                // an entry is found.
                foreach (MessageEntry candidate in entries)
                {
                    if(!candidate.InUse)
                    {
                        entry = candidate;
                        unusedMessages -= 1;
                        break;
                    }
                }
            }
            return entry;
        }
    }
}
