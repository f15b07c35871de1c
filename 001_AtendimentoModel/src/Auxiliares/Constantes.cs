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

        public const string APIGMapsKey = "YOUR_GOOGLE_MAPS_API_KEY";
        public static readonly string APIGMapsApiURL = Environment.GetEnvironmentVariable("ATENDIMENTO_MAPS_URL") ?? "https://maps.googleapis.com/maps/api";

    }
}
