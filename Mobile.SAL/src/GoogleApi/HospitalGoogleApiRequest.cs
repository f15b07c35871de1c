/*
 * Reads a Places nearby-search response and turns it into Hospital model objects. It keeps each
 * result whose name contains one of a fixed set of terms, or every result when all are asked for.
 * The page token is carried so a caller can ask for the next page.
 */
using Atendimento.Model;
using System.Collections.Generic;
using System.Linq;

namespace Mobile.SAL.GoogleApi
{
    public class HospitalGoogleApiRequest
    {
        public object[] html_attributions { get; set; }
        /// <summary>
        /// Passed to IHospital.GetHospitaisProximosNextPage to get the following page of results.
        /// </summary>
        public string next_page_token { get; set; }
        public Auxiliares.Result[] results { get; set; }
        public string status { get; set; }

        public List<Hospital> GetHospitais(bool todos = false)
        {
            List<Hospital> hospitais = new List<Hospital>();
            // When results is null, Count() is not called, the comparison is false, and an empty
            // list is returned, so the method never returns null.
            if (results?.Count() > 0)
            {
                // Removo os locais que não possuem o nome hospital, santa casa, pronto socorro, pronto atendimento, upa ou ubs, a menos que todos sejam pedidos
                foreach (var result in results)
                {
                    // Lowercasing makes the check case-insensitive: "UPA Zona Sul" becomes "upa
                    // zona sul" and matches "upa". Contains matches anywhere in the name,
                    // including inside longer words.
                    string name = result.name.ToLower();
                    if (todos ||
                        name.Contains("hospital") ||
                        name.Contains("santa casa") ||
                        name.Contains("pronto socorro") ||
                        name.Contains("pronto atendimento") ||
                        name.Contains("upa") ||
                        name.Contains("ubs"))
                    {
                        // The vicinity text becomes the address and the icon URL becomes the
                        // image; the coordinates come from geometry.location.
                        var local = new Hospital
                        {
                            Endereco = result.vicinity,
                            Lat = result.geometry.location.lat,
                            Lng = result.geometry.location.lng,
                            Nome = result.name,
                            UrlImagem = result.icon
                        };

                        hospitais.Add(local);
                    }
                }
            }

            return hospitais;
        }
    }
}
