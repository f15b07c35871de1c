/*
 * Holds one address's fields and coordinates, and tells bound listeners when the display text,
 * place label, width or coordinates change. Coordinates live in the nullable Lat and Lng. The
 * LatLng setter and SetLatLng both write them and then raise change events for LatLng and
 * EnderecoValido. Assigning Lat or Lng directly raises no event. The IEndereco street value maps
 * onto Logradouro.
 */
using Atendimento.Model.Interface;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Atendimento.Model
{
    public class Endereco : IEndereco, INotifyPropertyChanged
    {
        private string _enderecoExibicao;
        private string _local;
        private double _maxWidth;

        public string Logradouro { get; set; }
        public string EnderecoExibicao
        {
            get
            {
                return _enderecoExibicao;
            }
            set
            {
                _enderecoExibicao = value;
                OnPropertyChanged("EnderecoExibicao");
            }
        }
        public string PlaceId { get; set; }

        public double[] LatLng
        {
            get
            {
                // A coordinate of exactly 0 counts as missing here, so (0, 5) yields null. Each
                // read builds a new two-element array.
                if (this.Lat != null && this.Lat != 0 && this.Lng != null && this.Lng != 0)
                    return new double[2] { this.Lat.Value, this.Lng.Value };
                return null;
            }
            set
            {
                // A null array, or one of any length other than 2, is ignored without an error,
                // leaving Lat, Lng and listeners untouched.
                if (value != null && value.Length == 2)
                {
                    this.Lat = value[0];
                    this.Lng = value[1];
                    this.OnPropertyChanged("LatLng");
                    this.OnPropertyChanged("EnderecoValido");
                }
            }
        }

        public string Local
        {
            get
            {
                return _local;
            }
            set
            {
                _local = value;
                OnPropertyChanged("Local");
            }
        }

        /// <summary>
        /// Checks only for null, so Lat 0 and Lng 0 make this true while LatLng returns null.
        /// </summary>
        public bool EnderecoValido => this.Lat != null && this.Lng != null;
        public bool DentroDaAreaDeCobertura { get; set; }
        public int? IdCliente { get; set; }
        public double MaxWidth
        {
            get
            {
                return _maxWidth;
            }
            set
            {
                _maxWidth = value;

                OnPropertyChanged("MaxWidth");
            }
        }
        public string Numero { get; set; }
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public int? IdCidade { get; set; }
        public string NmCidade { get; set; }
        public string UF { get; set; }
        public string ReferenciaComplemento { get; set; }
        public double? Lat { get; set; }
        public double? Lng { get; set; }

        /// <summary>
        /// Explicit interface mapping, so the interface's Endereco and the class's Logradouro read
        /// and write the same value.
        /// </summary>
        string IEndereco.Endereco { get => this.Logradouro; set => this.Logradouro = value; }

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetLatLng(double lat, double lng)
        {
            this.Lat = lat;
            this.Lng = lng;

            this.OnPropertyChanged("LatLng");
            this.OnPropertyChanged("EnderecoValido");
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Each caller passes the property name explicitly, so every event names the changed
            // property.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
