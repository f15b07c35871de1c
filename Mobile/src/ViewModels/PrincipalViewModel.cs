/*
 * Backs the map screen. The care address comes from the phone's location, a map tap or a chosen
 * search suggestion, and each path ends in DefinirEnderecoAtendimento, which asks the server about
 * the city and shows either the request button or the dial-192 button. The patient list is loaded
 * from the server with an extra "Outro paciente" entry, and picking one copies it into the
 * request's patient. NovoChamado copies the address into Atendimento and pushes the confirmation
 * page. The heights of the two popup lists are derived from their counts and raised by hand after
 * each fill.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Atendimento.Model;
using Mobile.Pages;
using Mobile.SAL;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using static Atendimento.Model.Enum.Enuns;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Map screen: the care address (current position, a searched address or a map tap), whether
    /// it is inside a covered city, the patient (one of the user's or another typed in) and the
    /// start of the request.
    /// </summary>
    public class PrincipalViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Row height shared by both popup lists; three suggestions give 3 × 45 = 135.
        /// </summary>
        const double ALTURA_LINHA = 45;

        bool _sugestoesEnderecoIsVisible;
        bool _pacientesIsVisible;
        bool _novoChamadoCommandIsVisible;
        bool _discar192CommandIsVisible;
        double _pageWidth;
        string _searchBarText;

        public PrincipalViewModel()
        {
            // The patient exists from the start, so bindings to Atendimento.Paciente fields have
            // an object before any pick.
            Atendimento = new Atendimento.Model.Atendimento { Paciente = new Paciente() };
            EnderecoAtendimento = new Endereco();
            SugestoesEndereco = new ObservableCollection<Endereco>();
            Pacientes = new ObservableCollection<Paciente>();
        }

        /// <summary>
        /// The page binds to these two instances once, so they are filled in place, never replaced.
        /// </summary>
        public Atendimento.Model.Atendimento Atendimento { get; }
        public Endereco EnderecoAtendimento { get; }

        public ObservableCollection<Endereco> SugestoesEndereco { get; }
        public ObservableCollection<Paciente> Pacientes { get; }

        public string SearchBarText
        {
            get { return _searchBarText; }
            set { _searchBarText = value; OnPropertyChanged("SearchBarText"); }
        }

        public bool SugestoesEnderecoIsVisible
        {
            get { return _sugestoesEnderecoIsVisible; }
            set { _sugestoesEnderecoIsVisible = value; OnPropertyChanged("SugestoesEnderecoIsVisible"); }
        }

        /// <summary>
        /// Collection changes do not raise this; BuscarSugestoes raises it after filling the list.
        /// </summary>
        public double SugestoesHeight => SugestoesEndereco.Count * ALTURA_LINHA;

        public bool PacientesIsVisible
        {
            get { return _pacientesIsVisible; }
            set { _pacientesIsVisible = value; OnPropertyChanged("PacientesIsVisible"); }
        }

        public double PacientesHeight => Pacientes.Count * ALTURA_LINHA;
        /// <summary>
        /// Seventy percent of the page width; a 400-wide page gives 280.
        /// </summary>
        public double PacientesWidth => PageWidth * 0.7;

        public bool NovoChamadoCommandIsVisible
        {
            get { return _novoChamadoCommandIsVisible; }
            set { _novoChamadoCommandIsVisible = value; OnPropertyChanged("NovoChamadoCommandIsVisible"); }
        }

        public bool Discar192CommandIsVisible
        {
            get { return _discar192CommandIsVisible; }
            set { _discar192CommandIsVisible = value; OnPropertyChanged("Discar192CommandIsVisible"); }
        }

        /// <summary>
        /// The page's width, pushed by the layout; the address label and the patient list take
        /// part of it.
        /// </summary>
        public double PageWidth
        {
            get { return _pageWidth; }
            set
            {
                _pageWidth = value;
                // The address label gets the same 70 percent limit, set on the bound address
                // itself; no notice is raised for PageWidth.
                EnderecoAtendimento.MaxWidth = value * 0.7;
                OnPropertyChanged("PacientesWidth");
            }
        }

        /// <summary>
        /// Picking a patient copies it into the request's patient; "Outro paciente" leaves the
        /// fields free to type another one.
        /// </summary>
        public Paciente PacienteSelected
        {
            // Always reads as null, so the binding never holds a selection and each pick is
            // handled only in the setter.
            get { return null; }
            set
            {
                // A null value arrives when the selection is cleared and is ignored.
                if (value == null)
                    return;

                // The existing Paciente instance is kept, so the page's bindings to its fields
                // stay attached.
                Atendimento.Paciente.SetPaciente(value);
                PacientesIsVisible = false;
            }
        }

        public Endereco SugestaoEnderecoSelected
        {
            get { return null; }
            set
            {
                if (value == null)
                    return;

                SelecionarSugestao(value);
            }
        }

        public ICommand SearchBarCommand => new Command(BuscarSugestoes);
        public ICommand ExibirEsconderPacientesCommand => new Command(() => PacientesIsVisible = !PacientesIsVisible);
        /// <summary>
        /// Passes false because the location permission has not been checked yet on this path.
        /// </summary>
        public ICommand BuscarLocalizacaoAtualCommand => new Command(async () => await BuscarLocalizacaoAtual(false));
        public ICommand NovoChamadoCommand => new Command(NovoChamado);
        /// <summary>
        /// Opens a tel: URI, which hands the number to the phone's dialer.
        /// </summary>
        public ICommand Discar192Command => new Command(() => Device.OpenUri(new Uri("tel:192")));

        /// <summary>
        /// Takes the phone's last known position as the care address.
        /// </summary>
        public async Task BuscarLocalizacaoAtual(bool permissionChecked)
        {
            // Both coordinates come back as text; a null for either means no position and nothing
            // changes.
            var (lat, lng) = await Helpers.Location.GetLocation(permissionChecked);
            if (lat == null || lng == null)
                return;

            // Parsed with pt-BR, so the text must use a comma decimal; "-23,55" gives -23.55.
            var culture = new CultureInfo("pt-BR");
            await BuscarLocalizacaoPosicao(new Position(double.Parse(lat, culture), double.Parse(lng, culture)));
        }

        /// <summary>
        /// The address at a position, from a map tap or the current location.
        /// </summary>
        public async Task BuscarLocalizacaoPosicao(Position position)
        {
            try
            {
                // A null answer shows "not found" and leaves the current address in place.
                var endereco = await apiEndereco.GetEnderecoLatLng(position.Latitude, position.Longitude);
                if (endereco == null)
                {
                    UserDialogs.Instance.ShowError("Endereço não encontrado", 2000);
                    return;
                }
                await DefinirEnderecoAtendimento(endereco);
            }
            catch (Exception)
            {
                // This also catches failures raised inside DefinirEnderecoAtendimento.
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }
        }

        /// <summary>
        /// The user's own patients, with "Outro paciente" last for someone else.
        /// </summary>
        public async Task CarregarListaDePacientes()
        {
            try
            {
                // Uses the signed-in user's Id, so Configuracoes.Usuario must already be set.
                var pacientes = await apiPaciente.GetPacientesEndereco(Configuracoes.Usuario.Id);
                // The list is cleared only after the call succeeds, so a failure keeps the old
                // list.
                Pacientes.Clear();
                // A null answer leaves just the extra entry.
                foreach (var paciente in pacientes ?? Enumerable.Empty<Paciente>())
                    Pacientes.Add(paciente);
                // Added after the server's patients, so it is the last row.
                Pacientes.Add(new Paciente { Nome = "Outro paciente", Ativo = false });
                // Raised by hand because the height is derived from the count.
                OnPropertyChanged("PacientesHeight");
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Ocorreu um problema na conexão");
            }
        }

        async void BuscarSugestoes()
        {
            // Old suggestions are cleared first, so blank text hides the list without a server
            // call.
            SugestoesEndereco.Clear();
            if (!string.IsNullOrWhiteSpace(SearchBarText))
            {
                var sugestoes = await apiEndereco.GetSugestoesEnderecos(SearchBarText);
                foreach (var sugestao in sugestoes ?? Enumerable.Empty<Endereco>())
                    SugestoesEndereco.Add(sugestao);
            }
            // The list shows only when there is at least one suggestion.
            SugestoesEnderecoIsVisible = SugestoesEndereco.Count > 0;
            OnPropertyChanged("SugestoesHeight");
        }

        async void SelecionarSugestao(Endereco sugestao)
        {
            // The list hides before the lookup, so a slow answer does not leave it open.
            SugestoesEnderecoIsVisible = false;
            try
            {
                // A suggestion carries only a place id; the full address comes from a second call,
                // and a null answer leaves the current address unchanged.
                var endereco = await apiEndereco.GetEndereco(sugestao.PlaceId);
                if (endereco != null)
                    await DefinirEnderecoAtendimento(endereco);
            }
            catch (Exception)
            {
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }
        }

        /// <summary>
        /// Copies the address into the bound one and asks the server whether its city is covered:
        /// inside, the request button shows; outside, the button that dials 192.
        /// </summary>
        async Task DefinirEnderecoAtendimento(Endereco endereco)
        {
            // The city lookup runs before any field is copied, so a failure here leaves the bound
            // address as it was.
            var cidade = await apiAtendimento.GetCidade(new Cidade { NmCidade = endereco.NmCidade, Estado = new Estado { UF = endereco.UF } });

            EnderecoAtendimento.Logradouro = endereco.Logradouro;
            EnderecoAtendimento.Numero = endereco.Numero;
            EnderecoAtendimento.Bairro = endereco.Bairro;
            EnderecoAtendimento.CEP = endereco.CEP;
            EnderecoAtendimento.NmCidade = endereco.NmCidade;
            EnderecoAtendimento.UF = endereco.UF;
            EnderecoAtendimento.IdCidade = cidade?.Id;
            EnderecoAtendimento.IdCliente = cidade?.IdCliente;
            // The address is covered only when the server returns a city with an IdCliente; a null
            // city or a null IdCliente both count as outside.
            EnderecoAtendimento.DentroDaAreaDeCobertura = cidade?.IdCliente != null;
            EnderecoAtendimento.Local = "Local do atendimento";
            EnderecoAtendimento.EnderecoExibicao = endereco.EnderecoExibicao;
            // Lat and Lng must have values; otherwise .Value throws after the other fields are
            // already set.
            EnderecoAtendimento.SetLatLng(endereco.Lat.Value, endereco.Lng.Value);

            // Exactly one of the two buttons is visible after an address is set.
            NovoChamadoCommandIsVisible = EnderecoAtendimento.DentroDaAreaDeCobertura;
            Discar192CommandIsVisible = !EnderecoAtendimento.DentroDaAreaDeCobertura;
        }

        /// <summary>
        /// Fills the request with the care address and opens the confirmation page.
        /// </summary>
        async void NovoChamado()
        {
            // An invalid address stops before the request is filled.
            if (!EnderecoAtendimento.EnderecoValido)
            {
                UserDialogs.Instance.ShowError("Informe o local do atendimento", 2000);
                return;
            }

            Atendimento.IdAtendimentoStatus = EnumAtendimentoStatus.ABERTO;
            Atendimento.LocalAtendimento = EnderecoAtendimento.EnderecoExibicao;
            Atendimento.Endereco = EnderecoAtendimento.Logradouro;
            Atendimento.Numero = EnderecoAtendimento.Numero;
            Atendimento.Bairro = EnderecoAtendimento.Bairro;
            Atendimento.CEP = EnderecoAtendimento.CEP;
            Atendimento.IdCidade = EnderecoAtendimento.IdCidade;
            Atendimento.NmCidade = EnderecoAtendimento.NmCidade;
            Atendimento.UF = EnderecoAtendimento.UF;
            // A missing IdCliente is sent as 0.
            Atendimento.IdCliente = EnderecoAtendimento.IdCliente ?? 0;
            Atendimento.Lat = EnderecoAtendimento.Lat;
            Atendimento.Lng = EnderecoAtendimento.Lng;

            // Pushes without animation onto the Detail stack of the master-detail root page.
            await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new AtendimentoPage(Atendimento), false);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
