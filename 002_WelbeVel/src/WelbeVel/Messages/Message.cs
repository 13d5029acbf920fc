using UnityEngine;

namespace WelbeVel.Messages
{
    /// <summary>
    /// A message that you want to display
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Text only exposes this field, so subclasses must fill it.
        /// </summary>
        protected string _text;

        public virtual string Text
        {
            get { return _text; }
        }
    }
}
