/*
 * Base JSON reply that reports failure through one Error string. Result and Messages can be filled
 * only by Json.NET deserialization, since their setters are private and nothing here assigns them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MinoNia.Shared.Dto
{
    public class BaseJsonDto
    {
        [JsonProperty]
        public string Error { get; set; }

        [JsonProperty]
        [Obsolete("Use Error intead.")]
        public int Result { get; private set; }

        [JsonProperty]
        [Obsolete("Use Error insted.")]
        public List<string> Messages { get; private set; }

        /// <summary>
        /// Calls error.ToString(), so a null error throws NullReferenceException.
        /// </summary>
        public BaseJsonDto(object error) => Error = error.ToString();

        public BaseJsonDto() { }
    }
}
