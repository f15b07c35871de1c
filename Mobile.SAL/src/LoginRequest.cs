/*
 * Holds the fields of a login request, with Refit names for each field; only the username and
 * password can be set, while the client id and grant type are fixed.
 */
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using Atendimento.Model.Enum;
using Refit;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Mobile.SAL
{
    public class LoginRequest
    {
        [AliasAs("username")]
        public string Username { get; set; }
        [AliasAs("password")]
        public string Password { get; set; }

        [AliasAs("clientId")]
        public string ClientId { get { return "cientId"; } }
        [AliasAs("grant_type")]
        public string GrantType { get { return "password"; } }
    }
}
