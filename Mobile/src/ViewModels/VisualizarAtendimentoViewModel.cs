/*
 * Read-only view model for one atendimento: every property is a getter over the Atendimento held
 * in _atendimento, and none raises its own notification. The constructor stores only the id.
 * Populate must run afterwards to fetch the record and replace the empty placeholder, after which
 * one empty-name PropertyChanged refreshes all bindings.
 */
using Atendimento.Model;
using static Atendimento.Model.Enum.Enuns;
using Mobile.Pages;
using Mobile.SAL;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Mobile.ViewModels
{
    public class VisualizarAtendimentoViewModel : INotifyPropertyChanged
    {
        Atendimento.Model.Atendimento _atendimento;
        internal VisualizarAtendimentoPage _parent;
        /// <summary>
        /// Fixed at construction; the parameterless constructor leaves it at 0, and Populate sends
        /// that as the id to fetch.
        /// </summary>
        readonly int id;
        
        //Propriedades de exibição na tela
        public int IdAtendimento
        {
            get
            {
                return _atendimento.Id;
            }
        }
        public Guid IdPaciente
        {
            get
            {
                return _atendimento.IdPaciente;
            }
        }
        public string Endereco
        {
            get
            {
                return _atendimento.Endereco;
            }
        }
        public string Numero
        {
            get
            {
                return _atendimento.Numero;
            }
        }
        public string Bairro
        {
            get
            {
                return _atendimento.Bairro;
            }
        }
        public string CEP
        {
            get
            {
                return _atendimento.CEP;
            }
        }
        public string ReferenciaComplemento
        {
            get
            {
                return _atendimento.ReferenciaComplemento;
            }
        }
        public double Lat
        {
            get
            {
                // Reads .Value, so this throws InvalidOperationException whenever Lat has no
                // value, as on the placeholder before Populate or a record without coordinates.
                return _atendimento.Lat.Value;
            }
        }
        public double Lng
        {
            get
            {
                // Same rule as Lat: this throws InvalidOperationException whenever Lng has no
                // value.
                return _atendimento.Lng.Value;
            }
        }
        public string NmSolicitante
        {
            get
            {
                return _atendimento.NmSolicitante;
            }
        }
        public string NmPaciente
        {
            get
            {
                // Returns null when the record carries no Paciente object, so the view shows
                // nothing instead of failing.
                return _atendimento.Paciente?.Nome;
            }
        }
        public string NrTelefoneSolicitante
        {
            get
            {
                return _atendimento.NrTelefoneSolicitante;
            }
        }
        public string QueixaPrimaria
        {
            get
            {
                return _atendimento.QueixaPrimaria;
            }
        }
        public string Observacoes
        {
            get
            {
                return _atendimento.Observacoes;
            }
        }
        public DateTimeOffset DtAberturaAtendimento
        {
            get
            {
                return _atendimento.DtAberturaAtendimento;
            }
        }
        public DateTimeOffset? DtRecebimentoAtendimento
        {
            get
            {
                return _atendimento.DtRecebimentoAtendimento;
            }
        }
        public string ClienteNome
        {
            get
            {
                // Returns null when the record carries no Cliente object.
                return _atendimento.Cliente?.Nome;
            }
        }
        public string IdSSO
        {
            get
            {
                return _atendimento.IdSSO;
            }
        }
        public int idCliente
        {
            get
            {
                return _atendimento.IdCliente;
            }
        }
        public EnumAtendimentoStatus IdAtendimentoStatus
        {
            get
            {
                return _atendimento.IdAtendimentoStatus;
            }
        }

        //métodos utilizados para atualizar a exibição na tela de acordo com a mudança das propriedades da viewmodel
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public VisualizarAtendimentoViewModel()
        {
            _atendimento = new Atendimento.Model.Atendimento();
        }

        public VisualizarAtendimentoViewModel(int idAtendimento)
        {
            id = idAtendimento;
            _atendimento = new Atendimento.Model.Atendimento();
        }

        //método para preenchimento inicial dos atributos, que requer acesso da internet
        public async Task Populate()
        {
            // The fetched record replaces the placeholder. No property has a setter to raise
            // notifications, so this empty-name event is what updates the page.
            _atendimento = await apiAtendimento.GetAtendimento(id);
            OnPropertyChanged("");
        }
    }
}
