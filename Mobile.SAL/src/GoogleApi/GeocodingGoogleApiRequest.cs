/*
 * Geocoding response: a results array and the status string from Google.
 */
namespace Mobile.SAL.GoogleApi
{
    public class GeocodingGoogleApiRequest
    {
        public Auxiliares.Result[] results { get; set; }
        public string status { get; set; }
    }
}
