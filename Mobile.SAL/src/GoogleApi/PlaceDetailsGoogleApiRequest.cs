/*
 * Place-details response: a single result, its attributions and the status.
 */
namespace Mobile.SAL.GoogleApi
{
    public class PlaceDetailsGoogleApiRequest
    {
        public object[] html_attributions { get; set; }
        public Auxiliares.Result result { get; set; }
        public string status { get; set; }
    }
}
