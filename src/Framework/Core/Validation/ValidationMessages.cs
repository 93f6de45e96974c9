using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Framework.Core.Validation
{
    /// <summary>
    /// Notes that validation leaves on an object for the inspector, added with +=.
    /// </summary>
    [Serializable]
    public class ValidationMessages
    {
        [SerializeField]
        private List<string> messages = new List<string>();

        /// <summary>
        /// Starts a new list when there is none yet.
        /// </summary>
        public static ValidationMessages operator +(ValidationMessages validationMessages, string message)
        {
            if (validationMessages == null)
            {
                validationMessages = new ValidationMessages();
            }

            validationMessages.messages.Add(message);
            return validationMessages;
        }
    }
}
