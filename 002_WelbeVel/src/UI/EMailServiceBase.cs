using UnityEngine;

namespace UI
{
    /// <summary>
    /// A part of the feedback mail form. Each part writes its own section of the mail body
    /// (questions answered, free message, ...).
    /// </summary>
    public abstract class EMailServiceBase : MonoBehaviour
    {
        /// <summary>
        /// The text this part adds to the mail body.
        /// </summary>
        public virtual string PrepareBody()
        {
            return string.Empty;
        }
    }
}
