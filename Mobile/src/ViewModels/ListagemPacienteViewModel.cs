/*
 * Lists the patients linked to the current user and opens an edit page for the one that is
 * selected. If the user picks their own record, the user's registration page opens instead of the
 * patient page. PopulateList empties Lista before fetching, so on any failure the list stays empty
 * and a toast is shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using System.ComponentModel;
using Xamarin.Forms;
using Mobile.Pages;

namespace Mobile.ViewModels
{
    public class ListagemPacienteViewModel : BaseListagemViewModel, INotifyPropertyChanged
    {
        private Atendimento.Model.Paciente _selected;
        public ObservableCollection<Atendimento.Model.Paciente> Lista { get; set; }

        public Atendimento.Model.Paciente PacienteSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Null selections and those with an empty Guid are ignored.
                if (value == null || value.Id == Guid.Empty)
                {
                    return;
                }
                _selected = value;

                // A patient whose Id matches the logged-in user opens CadastroPage, which takes no
                // id. Every other patient opens CadastroPacientePage for that Id.
                if (_selected.Id == Configuracoes.Usuario.Id)
                {
                    var masterPage = (MasterDetailPage)Application.Current.MainPage;
                    masterPage.Detail.Navigation.PushAsync(new CadastroPage(), false);
                }
                else
                {
                    var masterPage = (MasterDetailPage)Application.Current.MainPage;
                    masterPage.Detail.Navigation.PushAsync(new CadastroPacientePage(_selected.Id), false);
                }
            }
        }

        public ListagemPacienteViewModel()
        {
            Lista = new ObservableCollection<Atendimento.Model.Paciente>();
        }

        public async override Task PopulateList()
        {
            try
            {
                ClearList();

                var list = await SAL.apiPaciente.GetPacientes(Configuracoes.Usuario.Id);

                // A null result throws here and is reported by the toast.
                list.ForEach((item) => { Lista.Add(item); });
            }
            catch (Exception)
            {
                UserDialogs.Instance.Toast("Ocorreu um problema na conexão");
            }
        }

        public override void ClearList()
        {
            Lista.Clear();
        }
    }
}
