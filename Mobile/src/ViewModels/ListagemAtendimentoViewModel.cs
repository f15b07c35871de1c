/*
 * Shows the current user's attendances in Lista and opens a detail page when one is selected.
 * PopulateList empties Lista before its await, so a failed fetch leaves the list empty and shows a
 * toast.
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
    public class ListagemAtendimentoViewModel : BaseListagemViewModel, INotifyPropertyChanged
    {
        private Atendimento.Model.Atendimento _selected;
        public ObservableCollection<Atendimento.Model.Atendimento> Lista { get; set; }

        public Atendimento.Model.Atendimento AtendimentoSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Null or Id 0 selections are ignored and cause no navigation.
                if (value == null || value.Id == 0)
                {
                    return;
                }

                _selected = value;

                var masterPage = (MasterDetailPage)Application.Current.MainPage;
                // The page is pushed without animation onto the Detail page's stack, so MainPage
                // must be a MasterDetailPage or the cast throws.
                masterPage.Detail.Navigation.PushAsync(new VisualizarAtendimentoPage(_selected.Id), false);
            }
        }

        public ListagemAtendimentoViewModel()
        {
            Lista = new ObservableCollection<Atendimento.Model.Atendimento>();
        }

        public async override Task PopulateList()
        {
            try
            {
                ClearList();

                var list = await SAL.apiAtendimento.GetAtendimentos(Configuracoes.Usuario.Id);

                // A null result throws here and ends in the toast below.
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
