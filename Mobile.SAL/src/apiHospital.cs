/*
 * Looks up hospitals near a coordinate through a paged Refit client and adds each one's distance
 * from that coordinate. GetHospitaisProximos requests the first page, then follows
 * next_page_token, adding every page's hospitals to one list. After paging stops,
 * CalculateDistance fills in DistanceFromOrigin for each hospital, using the spherical law of
 * cosines on a 40000 km circumference.
 */
using Atendimento.Model;
using Mobile.SAL.GoogleApi;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiHospital
    {
        /// <summary>
        /// Each read builds a new Refit client over the shared GMapshttpApiClient.Client with
        /// httpApiClient.Settings.
        /// </summary>
        static IHospital apiClient
        {
            get
            {
                return RestService.For<IHospital>(GMapshttpApiClient.Client, httpApiClient.Settings);
            }
        }
        public static async Task<List<Hospital>> GetHospitaisProximos(double lat, double lng, bool todos = false)
        {
            try
            {
                List<Hospital> hospitais = new List<Hospital>();
                // Swapping commas for dots keeps the query parameters dot-decimal on comma-decimal
                // cultures, e.g. "-23,55" becomes "-23.55".
                var response = await apiClient.GetHospitaisProximos(lat.ToString().Replace(",", "."), lng.ToString().Replace(",", "."), "YOUR_GOOGLE_MAPS_API_KEY");
                // The count is checked only after a page is added, so more than 40 can come back:
                // with pages of 20 the counts run 20, 40, 60 before the loop stops.
                do
                {
                    hospitais.AddRange(response.GetHospitais(todos));
                    if (string.IsNullOrEmpty(response.next_page_token))
                        break;

                    response = await apiClient.GetHospitaisProximosNextPage(response.next_page_token, "YOUR_GOOGLE_MAPS_API_KEY");
                } while (hospitais.Count <= 40);

                hospitais.ForEach(x => x.DistanceFromOrigin = CalculateDistance(lat, lng, x.Lat, x.Lng));

                return hospitais;
            }
            catch (ApiException ex)
            {
                // A 404 returns null rather than an empty list; every other status is rethrown.
                switch (ex.StatusCode)
                {
                    case HttpStatusCode.NotFound:
                        return null;
                    default:
                        throw;
                }
            }

            catch (Exception)
            {
                throw;
            }
        }


        private static double DegreesToRadians(double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return (radians);
        }
        /// <summary>
        /// Returns kilometres. Example: two equator points 90° apart give an angle of π/2, so 40000
        /// · (π/2) / (2π) = 10000 km.
        /// </summary>
        public static double CalculateDistance(double latOrigin, double lngOrigin, double lat, double lng)
        {

            double dist;
            double EARTH_CIRCUMFERENCE = 40000; // In kilometers

            // convert to radians
            double lat1_r = DegreesToRadians(latOrigin);
            double lon1_r = DegreesToRadians(lngOrigin);
            double lat2_r = DegreesToRadians(lat);
            double lon2_r = DegreesToRadians(lng);

            // find out what portion of the earth is between the two points along the equator
            double lon_offset = Math.Abs(lon1_r - lon2_r);
            // An offset above π is measured the short way round, so a 350° gap becomes 10°.
            if (lon_offset > Math.PI)
                lon_offset = (2 * Math.PI) - lon_offset;

            // use spherical geometry to find the distance between the two coordinates; rounding
            // can push the cosine of two very close points just over 1
            dist = Math.Acos(Math.Min(1, Math.Sin(lat2_r) * Math.Sin(lat1_r) + Math.Cos(lat2_r) * Math.Cos(lat1_r) * Math.Cos(lon_offset)));

            // determine the total distance
            return (EARTH_CIRCUMFERENCE * dist) / (2 * Math.PI);
        }

    }
}
