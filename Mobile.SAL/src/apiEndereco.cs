/*
 * Turns Google geocoding and place responses, fetched through the IEndereco Refit client on the
 * GMaps HTTP client, into Endereco objects. Reverse geocoding by coordinates takes the most
 * specific result it finds, falling back from street address to neighbourhood to city. The CEP
 * lookup reuses it after resolving the postal code to a point. Place suggestions carry only
 * display text and a place id, which GetEndereco then expands into a full address with
 * coordinates. Most methods return null for a non-OK status or a 404 and rethrow other errors,
 * while suggestions catch every error.
 */
using Atendimento.Model;
using Mobile.SAL.GoogleApi;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Mobile.SAL
{
    public static class apiEndereco
    {
        /// <summary>
        /// Built anew on each access. It uses the Google client but takes its serializer settings
        /// from httpApiClient.
        /// </summary>
        static IEndereco apiClient => RestService.For<IEndereco>(GMapshttpApiClient.Client, httpApiClient.Settings);

        public static async System.Threading.Tasks.Task<Endereco> GetEnderecoLatLng(double lat, double lng)
        {
            try
            {
                // Formatting follows the current culture, so a comma decimal separator is swapped
                // for a dot: under a comma-decimal culture, -23,5 becomes -23.5 before it is sent.
                var ret = await apiClient.GetEnderecoAtual(lat.ToString().Replace(",", "."), lng.ToString().Replace(",", "."), "YOUR_GOOGLE_API_KEY").ConfigureAwait(false);

                var endereco = new Endereco();

                // Any status other than OK skips every tier and falls to the null return below.
                if (ret.status == "OK")
                {
                    // street_address
                    var resultEndereco = ret.results.FirstOrDefault(x => x.types.Any(a => a == "street_address"));
                    // The first result typed street_address wins even if others follow. It is the
                    // only tier that fills Numero and Logradouro.
                    if (resultEndereco != null)
                    {
                        endereco.Numero = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("street_number"))?.long_name;
                        endereco.Logradouro = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("route"))?.long_name;
                        endereco.Bairro = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("sublocality_level_1"))?.long_name;
                        // The city is the first political component typed locality or
                        // administrative_area_level_2, whichever comes first in the list, and its
                        // long name is used.
                        endereco.NmCidade = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("political") && (x.types.Contains("locality") || x.types.Contains("administrative_area_level_2")))?.long_name;
                        // The state comes from administrative_area_level_1 and uses short_name,
                        // the abbreviated form, whereas city and street use long_name.
                        endereco.UF = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("political") && x.types.Contains("administrative_area_level_1"))?.short_name;
                        // Fields with no matching component stay null through the ?. operator
                        // rather than throwing.
                        endereco.CEP = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("postal_code"))?.short_name;

                        endereco.EnderecoExibicao = resultEndereco.formatted_address;
                        // The requested coordinates are stored, not the geometry of the matched
                        // result.
                        endereco.Lat = lat;
                        endereco.Lng = lng;
                        endereco.ReferenciaComplemento = "";

                        return endereco;
                    }

                    // sublocality_level_1 + political => locality / administrative_area_level_1
                    var resultSublocality_level_1 = ret.results.FirstOrDefault(x => x.types.Any(a => a == "sublocality_level_1"));
                    // In the neighbourhood tier there is no street number or route, so Numero and
                    // Logradouro stay null.
                    if (resultSublocality_level_1 != null)
                    {
                        endereco.Bairro = resultSublocality_level_1.address_components.FirstOrDefault(x => x.types.Contains("sublocality_level_1"))?.long_name;
                        endereco.NmCidade = resultSublocality_level_1.address_components.FirstOrDefault(x => x.types.Contains("political") && (x.types.Contains("locality") || x.types.Contains("administrative_area_level_2")))?.long_name;
                        endereco.UF = resultSublocality_level_1.address_components.FirstOrDefault(x => x.types.Contains("political") && x.types.Contains("administrative_area_level_1"))?.short_name;
                        endereco.CEP = resultSublocality_level_1.address_components.FirstOrDefault(x => x.types.Contains("postal_code"))?.short_name;

                        endereco.EnderecoExibicao = resultSublocality_level_1.formatted_address;
                        endereco.Lat = lat;
                        endereco.Lng = lng;
                        endereco.ReferenciaComplemento = "";

                        return endereco;
                    }

                    // locality
                    var resultLocality = ret.results.FirstOrDefault(x => x.types.Any(a => a == "locality"));
                    // The city tier fills only city, state and postal code, which leaves Bairro
                    // null too.
                    if (resultLocality != null)
                    {
                        endereco.NmCidade = resultLocality.address_components.FirstOrDefault(x => x.types.Contains("political") && (x.types.Contains("locality") || x.types.Contains("administrative_area_level_2")))?.long_name;
                        endereco.UF = resultLocality.address_components.FirstOrDefault(x => x.types.Contains("political") && x.types.Contains("administrative_area_level_1"))?.short_name;
                        endereco.CEP = resultLocality.address_components.FirstOrDefault(x => x.types.Contains("postal_code"))?.short_name;

                        endereco.EnderecoExibicao = resultLocality.formatted_address;
                        endereco.Lat = lat;
                        endereco.Lng = lng;
                        endereco.ReferenciaComplemento = "";

                        return endereco;
                    }


                }

                // Reached when the status is not OK or when no result has any of the three types.
                return null;
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch(Exception)
            {
                throw;
            }
        }
               
        public static async System.Threading.Tasks.Task<List<Endereco>> GetSugestoesEnderecos(string searchText)
        {
            try
            {
                // There is no ConfigureAwait here, unlike the coordinate lookup, so the
                // continuation resumes on the caller's context.
                var ret = await apiClient.GetSugestoesEndereco(searchText, "YOUR_GOOGLE_API_KEY");

                var enderecos = new List<Endereco>();

                // A non-OK status, including no matches, yields an empty list, while any exception
                // yields null, so callers see two different empty outcomes.
                if (ret.status == "OK")
                {
                    foreach(var item in ret.predictions)
                    {
                        // Only the display text and the place id are filled. Pass PlaceId to
                        // GetEndereco for the full address.
                        enderecos.Add(new Endereco() 
                        {
                             EnderecoExibicao = item.description,
                             PlaceId = item.place_id
                        });
                    }
                    
                }

                return enderecos;
            }
            catch (ApiException)
            {
                // Every failure, including HTTP errors of any status, becomes null here.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static async System.Threading.Tasks.Task<Endereco> GetEndereco(string placeId)
        {
            try
            {
                var ret = await apiClient.GetEndereco(placeId, "YOUR_GOOGLE_API_KEY");

                var endereco = new Endereco();

                // Place details return a single result object, not a list, so no type-based
                // tiering is needed.
                if (ret.status == "OK")
                {
                    var resultEndereco = ret.result;
                    if (resultEndereco != null)
                    {
                        endereco.Numero = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("street_number"))?.long_name;
                        endereco.Logradouro = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("route"))?.long_name;
                        endereco.Bairro = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("sublocality_level_1"))?.long_name;
                        endereco.NmCidade = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("political") && (x.types.Contains("locality") || x.types.Contains("administrative_area_level_2")))?.long_name;
                        endereco.UF = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("political") && x.types.Contains("administrative_area_level_1"))?.short_name;
                        endereco.CEP = resultEndereco.address_components.FirstOrDefault(x => x.types.Contains("postal_code"))?.short_name;

                        endereco.EnderecoExibicao = resultEndereco.formatted_address;
                        // Unlike the coordinate lookup, the coordinates here come from the place's
                        // geometry, and ReferenciaComplemento is left unset.
                        endereco.Lat = resultEndereco.geometry.location.lat;
                        endereco.Lng = resultEndereco.geometry.location.lng;

                        return endereco;
                    }
                }
                return null;
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<Endereco> GetEnderecoCEP(string CEP)
        {
            try
            {
                var ret = await apiClient.GetEnderecoCEP(CEP, "YOUR_GOOGLE_API_KEY");

                var endereco = new Endereco();

                if (ret.status == "OK")
                {
                    // Only the first geocoding result for the CEP is used.
                    var resultEndereco = ret.results[0];
                    if (resultEndereco != null)
                    {
                        endereco.Lat = resultEndereco.geometry.location.lat;
                        endereco.Lng = resultEndereco.geometry.location.lng;
                        // The CEP lookup only yields a point; a second reverse geocode fills the
                        // address fields, replacing this object.
                        endereco = await GetEnderecoLatLng(endereco.Lat.Value, endereco.Lng.Value);
                        // If the reverse lookup finds no suitable result, this returns its null.
                        return endereco;
                    }
                }
                return null;
            }
            catch (ApiException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                    return null;

                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
