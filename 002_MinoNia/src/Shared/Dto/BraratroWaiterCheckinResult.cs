/*
 * Reply that carries only an error message, which stays null when no error is given.
 */
using System;
using Newtonsoft.Json;

namespace MinoNia.Shared.Dto
{
    [Serializable]
    public class BraratroWaiterCheckinResult
    {
        public BraratroWaiterCheckinResult()
        {
        }

        public BraratroWaiterCheckinResult(string error)
        {
            ErrorMessage = error;
        }

        /// <summary>
        /// Stores the enum member's name through ToString. A null value throws
        /// NullReferenceException.
        /// </summary>
        public BraratroWaiterCheckinResult(Enum value)
        {
            ErrorMessage = value.ToString();
        }
        [JsonProperty]
        public string ErrorMessage { get; private set; }
    }
}
