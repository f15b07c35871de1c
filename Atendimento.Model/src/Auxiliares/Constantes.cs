using System;

namespace Atendimento.Model.Auxiliares
{
    /// <summary>
    /// Service endpoints and keys used by the app. Each address can be replaced by the
    /// environment variable named beside it.
    /// </summary>
    public class Constantes
    {
        public const string FacebookClientId = "YOUR_FACEBOOK_APP_ID";

        public static readonly string APIUrl = Environment.GetEnvironmentVariable("ATENDIMENTO_API_URL") ?? "https://api-service.example";
        /// <summary>
        /// Replaces every "https" in the URL, not just the scheme.
        /// </summary>
        public static readonly string APIUrlHttp = Constantes.APIUrl.Replace("https", "http");

        /// <summary>
        /// Host whose name lookup tells the monitoring service that the internet is reachable.
        /// </summary>
        public static string HostTesteInternet => Environment.GetEnvironmentVariable("ATENDIMENTO_HOST_INTERNET") ?? "www.google.com";

        public static readonly string FacebookDialogUrl = Environment.GetEnvironmentVariable("ATENDIMENTO_FACEBOOK_DIALOG_URL") ?? "https://www.facebook.com/dialog/oauth";
        public static readonly string FacebookGraphUrl = Environment.GetEnvironmentVariable("ATENDIMENTO_FACEBOOK_GRAPH_URL") ?? "https://graph.facebook.com/v2.10";
        public static readonly string FacebookSmsUrl = Environment.GetEnvironmentVariable("ATENDIMENTO_FACEBOOK_SMS_URL") ?? "https://www.accountkit.com/v1.0/basic/dialog/sms_login/";

        public const string APIGMapsKey = "YOUR_GOOGLE_MAPS_API_KEY";
        public static readonly string APIGMapsApiURL = Environment.GetEnvironmentVariable("ATENDIMENTO_MAPS_URL") ?? "https://maps.googleapis.com/maps/api";

    }
}
