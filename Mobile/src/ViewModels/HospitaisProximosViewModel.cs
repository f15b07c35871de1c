/*
 * Finds the device's position, asks the hospital service for nearby hospitals, puts one pin per
 * hospital on the map passed to the constructor and centres the map on the first one. The hospital
 * list is shared by PopulateList, ClearList and the Hospitais getter. PopulateList stores each pin
 * back on its hospital's Marker, and HospitalSelected reads it from there, so selecting a hospital
 * only works after the list has been filled here. The loading dialog opened at the start of
 * PopulateList is hidden on each way out of it.
 */
using Atendimento.Model;
using Xamarin.Forms.Maps;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.Geolocator;
using Mobile.SAL;
using Xamarin.Forms;
using Mobile.Pages;

namespace Mobile.ViewModels
{
    public class HospitaisProximosViewModel : BaseListagemViewModel
    {

        private Map _map;
        List<Hospital> _hospitais;
        Hospital _hospitalSelected;

        public Hospital HospitalSelected
        {
            get { return _hospitalSelected; }
            set
            {
                // A null selection is ignored, which keeps the previous hospital and map region.
                if (value == null)
                { return; }

                _hospitalSelected = value;
                // Marker holds the Pin that PopulateList created for this hospital.
                Pin pin = (Pin)_hospitalSelected.Marker;
                // ZOOM_MAPA is used as both the latitude and the longitude span in degrees.
                _map.MoveToRegion(new MapSpan(pin.Position, ZOOM_MAPA, ZOOM_MAPA));
            }
        }

        public HospitaisProximosViewModel(Map map) : base()
        {
            _map = map;
            _hospitais = new List<Hospital>();
        }

        public ObservableCollection<Hospital> Hospitais
        {
            get
            {
                // Each read builds a new collection copied from the list, so a binding only sees
                // changes after OnPropertyChanged("Hospitais") is raised.
                return new ObservableCollection<Hospital>(_hospitais);
            }
        }

        public async override Task PopulateList()
        {
            UserDialogs.Instance.ShowLoading("Aguarde...");

            try
            {
                // Old pins and results are cleared, and the view is told, before the lookup
                // starts, so stale hospitals are not shown while loading.
                _map.Pins.Clear();
                _hospitais.Clear();
                OnPropertyChanged("Hospitais");


                var locator = CrossGeolocator.Current;
                // Waits at most 10 seconds for a position fix.
                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

                if (position == null)
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Falha ao obter localização! tente novamente!", 2000);
                    return;
                }

                var hospitais = await apiHospital.GetHospitaisProximos(position.Latitude, position.Longitude, true);
                if (hospitais != null)
                {
                    // The returned list replaces the field, so a later ClearList empties this same
                    // list.
                    _hospitais = hospitais;
                    OnPropertyChanged("Hospitais");

                    if (_hospitais.Any())
                    {
                        _hospitais.ForEach((hospital) =>
                        {
                            var pin = new Pin()
                            {
                                Position = new Position(hospital.Lat, hospital.Lng),
                                Label = hospital.Nome,
                                Address = hospital.Endereco
                            };

                            hospital.Marker = pin;

                            _map.Pins.Add(pin);
                        });

                        // The map is centred on the first hospital in the order the service
                        // returned.
                        var primeiroPin = (Pin)_hospitais.First().Marker;
                        _map.MoveToRegion(new MapSpan(primeiroPin.Position, ZOOM_MAPA, ZOOM_MAPA));
                    }

                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
                }
            }
            catch (Exception)
            {
                // Any exception, including a failed location lookup, is reported as a connection
                // problem.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }

        }

        public override void ClearList()
        {
            _hospitais?.Clear();
            OnPropertyChanged("Hospitais");
        }

    }
}
