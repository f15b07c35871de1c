/*
 * Shows one information text: the title comes from the given Informacao's name, and Populate reads
 * its content by Id from the server into Conteudo, whose notice updates the page.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Atendimento.Model;

namespace Mobile.ViewModels
{
    /// <summary>
    /// One information text: its name as the title and its content read from the server.
    /// </summary>
    public class InformacaoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Only its Id and Nome are read.
        /// </summary>
        readonly Informacao _informacao;
        string _conteudo;

        public InformacaoViewModel(Informacao informacao)
        {
            _informacao = informacao;
        }

        public string Titulo => _informacao.Nome;

        public string Conteudo
        {
            get { return _conteudo; }
            set
            {
                _conteudo = value;
                OnPropertyChanged("Conteudo");
            }
        }

        public async Task Populate()
        {
            // A null answer leaves Conteudo null; exceptions are not caught here and reach the
            // caller.
            var informacao = await SAL.apiInformacao.GetConteudo(_informacao.Id);
            Conteudo = informacao?.Conteudo;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
