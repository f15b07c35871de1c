/*
 * Fetches the Informacao list from SAL.apiInformacao into Lista, showing a toast if anything
 * throws, and turns a pick into navigation: setting InformacaoSelected pushes an InformacaoPage
 * onto the MasterDetailPage's detail stack.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Atendimento.Model;
using Mobile.Pages;
using Xamarin.Forms;

namespace Mobile.ViewModels
{
    /// <summary>
    /// Lists the information texts the server holds and opens the chosen one.
    /// </summary>
    public class SobreViewModel : BaseListagemViewModel, INotifyPropertyChanged
    {
        public ObservableCollection<Informacao> Lista { get; set; }

        public Informacao InformacaoSelected
        {
            // The getter always returns null, so no selection is ever stored and each non-null set
            // only navigates.
            get { return null; }
            set
            {
                if (value == null)
                    return;

                var masterPage = (MasterDetailPage)Application.Current.MainPage;
                masterPage.Detail.Navigation.PushAsync(new InformacaoPage(new InformacaoViewModel(value)), false);
            }
        }

        public SobreViewModel()
        {
            Lista = new ObservableCollection<Informacao>();
        }

        public async override Task PopulateList()
        {
            try
            {
                // Clearing first keeps repeated refreshes from duplicating items, and if the fetch
                // then fails the list stays empty.
                ClearList();

                var list = await SAL.apiInformacao.GetLista();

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
