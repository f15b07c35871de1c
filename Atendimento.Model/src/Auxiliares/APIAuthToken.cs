/*
 * Holds a token response read by Newtonsoft.Json, mapping keys such as access_token and .expires
 * onto properties; expires_in stays a string.
 */
using Newtonsoft.Json;
using System;

namespace Atendimento.Model.Auxiliares
{
    public class APIAuthToken
    {
        [JsonProperty("access_token")] public string AccessToken { get; set; }

        [JsonProperty("token_type")] public string TokenType { get; set; }

        [JsonProperty("expires_in")] public string ExpiresIn { get; set; }

        [JsonProperty(".expires")] public DateTimeOffset Expires { get; set; }
    }
}
