/*
 * Backs the cancellation page. Populate sets which request _cancelamento refers to, DsMotivo binds
 * the typed reason, and the send command posts it. Enviar requires a reason, stamps the time, and
 * maps the server's status to a message; only on success does it pop the page off the detail
 * navigation stack.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Atendimento.Model;
using Mobile.Pages;
using Mobile.SAL;
using Xamarin.Forms;
using static Atendimento.Model.Enum.Enuns;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Sends the cancellation of a request with the reason typed and tells the user its outcome.
    /// </summary>
    public class CancelarAtendimentoViewModel : INotifyPropertyChanged
    {
        internal CancelarAtendimentoPage _parent;
        /// <summary>
        /// The one cancellation that is sent; it carries the request id, the reason and the time.
        /// </summary>
        Cancelamento _cancelamento = new Cancelamento();

        public string DsMotivo
        {
            get { return _cancelamento.DsMotivo; }
            set
            {
                _cancelamento.DsMotivo = value;
                OnPropertyChanged("DsMotivo");
            }
        }

        public ICommand BtnEnviarCommand
        {
            // A new Command is built on each read.
            get { return new Command(Enviar); }
        }

        /// <summary>
        /// Nothing here is awaited, so it completes at once; the empty name refreshes every
        /// binding.
        /// </summary>
        public async Task Populate(int idAtendimento)
        {
            _cancelamento.IdAtendimento = idAtendimento;
            OnPropertyChanged("");
        }

        private async void Enviar()
        {
            // A blank or whitespace-only reason stops before any server call.
            if (string.IsNullOrWhiteSpace(DsMotivo))
            {
                UserDialogs.Instance.Toast("Informe o motivo do cancelamento.");
                return;
            }

            UserDialogs.Instance.ShowLoading("Aguarde...");
            try
            {
                // Stamped at send time, so a retry after a failure gets a fresh time.
                _cancelamento.DtCancelamento = DateTimeOffset.Now;
                var status = await apiAtendimento.Cancelar(_cancelamento);
                // Hidden before the result is shown, so the loading dialog does not stay over the
                // message.
                UserDialogs.Instance.HideLoading();

                switch (status)
                {
                    case EnumCancelamentoStatus.CANCELADO_COM_SUCESSO:
                        UserDialogs.Instance.ShowSuccess("Atendimento cancelado com sucesso!", 2000);
                        // Pops the cancellation page from the Detail of the master-detail root; if
                        // the root is another page type, the cast throws and the catch shows the
                        // connection message.
                        await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PopAsync();
                        break;
                    case EnumCancelamentoStatus.JA_CANCELADO:
                        UserDialogs.Instance.ShowError("Este atendimento já foi cancelado.", 2000);
                        break;
                    // Any other status gets the generic failure message.
                    default:
                        UserDialogs.Instance.ShowError("Não foi possível cancelar o atendimento.", 2000);
                        break;
                }
            }
            catch (Exception)
            {
                // Hidden here too, because an exception may come before the HideLoading above.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
