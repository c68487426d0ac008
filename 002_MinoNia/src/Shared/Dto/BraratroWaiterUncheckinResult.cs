/*
 * Reply whose error message comes from any object's ToString. A null argument throws
 * NullReferenceException, while the parameterless constructor leaves the message null.
 */
using System;
using Newtonsoft.Json;

namespace MinoNia.Shared.Dto
{
    [Serializable]
    public class BraratroWaiterUncheckinResult
    {
        [JsonProperty]
        public string ErrorMessage { get; private set; }

        public BraratroWaiterUncheckinResult(object errorMessage)
        {
            ErrorMessage = errorMessage.ToString();
        }

        public BraratroWaiterUncheckinResult()
        {
        }
    }
}
