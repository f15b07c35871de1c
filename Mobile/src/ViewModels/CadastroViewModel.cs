/*
 * Backs the account page: each bound property reads or writes a field of the one Usuario in
 * _usuario, and most raise a change notice. The view model is built empty for a new account or
 * around a given user. populate reloads a saved user from the server and copies its city and state
 * into the flat fields the page binds. EnderecoCEP fills the address from a postcode. Both
 * commands run Validar first; EnviarCadastro posts a new user and replaces the main page, while
 * AtualizarCadastro puts the changes and stores the user read back in Configuracoes.Usuario.
 */
using System;
using System.Collections.Generic;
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
    /// The user's own account: a new one (by e-mail or from a Facebook profile) or the signed-in
    /// user's data.
    /// </summary>
    public class CadastroViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The one user every property reads and writes; populate may swap it for the server's
        /// copy, which is why it then refreshes all bindings.
        /// </summary>
        Usuario _usuario;
        /// <summary>
        /// Not part of the user model; only Validar reads it, comparing it with Senha for a new
        /// e-mail account.
        /// </summary>
        string _confirmarSenha;

        public CadastroViewModel()
        {
            _usuario = new Usuario();
        }

        /// <summary>
        /// Edits go straight into the given user, such as the signed-in one or one built from a
        /// profile.
        /// </summary>
        public CadastroViewModel(Usuario usuario)
        {
            _usuario = usuario;
        }

        public Guid Id => _usuario.Id;

        public string Nome
        {
            get { return _usuario.Nome; }
            set { _usuario.Nome = value; OnPropertyChanged("Nome"); }
        }

        public string Email
        {
            get { return _usuario.Email; }
            set { _usuario.Email = value; OnPropertyChanged("Email"); }
        }

        public string Senha
        {
            get { return _usuario.Senha; }
            set { _usuario.Senha = value; OnPropertyChanged("Senha"); }
        }

        public string ConfirmarSenha
        {
            get { return _confirmarSenha; }
            set { _confirmarSenha = value; OnPropertyChanged("ConfirmarSenha"); }
        }

        public string DDD
        {
            get { return _usuario.DDD; }
            set { _usuario.DDD = value; OnPropertyChanged("DDD"); }
        }

        public string Telefone
        {
            get { return _usuario.Telefone; }
            set { _usuario.Telefone = value; OnPropertyChanged("Telefone"); }
        }

        /// <summary>
        /// The enum member's name, as the page's picker lists it.
        /// </summary>
        public string Sexo
        {
            // NAO_INFORMADO reads as null so the picker shows no choice; any other member reads as
            // its enum name, the same text the setter parses back.
            get { return _usuario.IdSexo == EnumSexo.NAO_INFORMADO ? null : _usuario.IdSexo.ToString(); }
            set
            {
                // Blank text maps back to NAO_INFORMADO; text that is not a member name makes
                // Enum.Parse throw.
                _usuario.IdSexo = string.IsNullOrWhiteSpace(value) ? EnumSexo.NAO_INFORMADO : (EnumSexo)Enum.Parse(typeof(EnumSexo), value);
                OnPropertyChanged("Sexo");
            }
        }

        /// <summary>
        /// Set from the typed text without a notice back, so a date still being typed stays.
        /// </summary>
        public DateTimeOffset? DataNascimento
        {
            get { return _usuario.DataNascimento; }
            set { _usuario.DataNascimento = value; }
        }

        public string Endereco
        {
            get { return _usuario.Endereco; }
            set { _usuario.Endereco = value; OnPropertyChanged("Endereco"); }
        }

        public string Numero
        {
            get { return _usuario.Numero; }
            set { _usuario.Numero = value; OnPropertyChanged("Numero"); }
        }

        public string ReferenciaComplemento
        {
            get { return _usuario.ReferenciaComplemento; }
            set { _usuario.ReferenciaComplemento = value; OnPropertyChanged("ReferenciaComplemento"); }
        }

        public string Bairro
        {
            get { return _usuario.Bairro; }
            set { _usuario.Bairro = value; OnPropertyChanged("Bairro"); }
        }

        public string CEP
        {
            get { return _usuario.CEP; }
            set { _usuario.CEP = value; OnPropertyChanged("CEP"); }
        }

        public string Estado
        {
            // Estado and Cidade bind to the flat UF and NmCidade fields, which populate and
            // EnderecoCEP fill; the notices use the view-model names, not the model's.
            get { return _usuario.UF; }
            set { _usuario.UF = value; OnPropertyChanged("Estado"); }
        }

        public string Cidade
        {
            get { return _usuario.NmCidade; }
            set { _usuario.NmCidade = value; OnPropertyChanged("Cidade"); }
        }

        public int? idCidade
        {
            get { return _usuario.IdCidade; }
            set { _usuario.IdCidade = value; OnPropertyChanged("idCidade"); }
        }

        /// <summary>
        /// A new Command is built on each read of these properties.
        /// </summary>
        public ICommand BtnEnviarCadastroCommand => new Command(EnviarCadastro);
        public ICommand BtnAtualizarCadastroCommand => new Command(AtualizarCadastro);

        /// <summary>
        /// A saved user is read again from the server, with its city and state.
        /// </summary>
        public async Task populate()
        {
            // Only a saved user is reloaded; a null answer keeps the current user.
            if (_usuario.Id != Guid.Empty)
            {
                try
                {
                    var usuario = await apiUsuario.GetUsuario(_usuario.Id);
                    if (usuario != null)
                        _usuario = usuario;
                }
                catch (Exception)
                {
                    // A connection failure only shows a toast; the local user stays and the city
                    // step below still runs.
                    UserDialogs.Instance.Toast("Ocorreu um problema na conexão");
                }
            }

            // Copies the nested city's name and its state's UF into the flat fields; a city with
            // no state leaves UF null.
            if (_usuario.Cidade != null)
            {
                _usuario.UF = _usuario.Cidade.Estado?.UF;
                _usuario.NmCidade = _usuario.Cidade.NmCidade;
            }
            // An empty name tells bindings that every property may have changed, which is needed
            // because _usuario may now be a different object.
            OnPropertyChanged("");
        }

        public async Task<List<Cidade>> RetornaCidades(int idEstado)
        {
            return await apiUsuario.GetCidades(idEstado);
        }

        /// <summary>
        /// Fills the address from an eight-digit postcode.
        /// </summary>
        public async Task EnderecoCEP()
        {
            try
            {
                // Only an eight-character postcode is looked up, so a nine-character form with a
                // dash is skipped; any failure, including a null answer or a null city name for
                // ToUpper, is swallowed and the fields stay as typed.
                if (_usuario.CEP?.Length == 8)
                {
                    // The loading dialog closes when the using block ends, also when the lookup
                    // throws.
                    using (UserDialogs.Instance.Loading())
                    {
                        var endereco = await apiEndereco.GetEnderecoCEP(_usuario.CEP);
                        _usuario.UF = endereco.UF;
                        _usuario.NmCidade = endereco.NmCidade.ToUpper();
                        _usuario.Bairro = endereco.Bairro;
                        _usuario.Endereco = endereco.Logradouro;
                        OnPropertyChanged("");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The first rule the typed data breaks, or null.
        /// </summary>
        string Validar()
        {
            // Checks run in this order and the first failure wins; with both name and e-mail
            // empty, only the name message is returned.
            if (string.IsNullOrWhiteSpace(Nome))
                return "Informe o Nome";
            if (string.IsNullOrWhiteSpace(Email))
                return "Informe o Email";
            // The password rules apply only to a new account that has no FacebookId; Facebook
            // sign-ups and saved users skip them.
            if (_usuario.FacebookId == null && _usuario.Id == Guid.Empty)
            {
                // The length counts every character, spaces included.
                if (string.IsNullOrEmpty(Senha) || Senha.Length < 6)
                    return "A senha deve possuir pelo menos 6 caracteres.";
                if (Senha != ConfirmarSenha)
                    return "As senhas não conferem.";
            }
            // Both the area code and the number are required.
            if (string.IsNullOrWhiteSpace(DDD) || string.IsNullOrWhiteSpace(Telefone))
                return "Informe o Telefone";
            return null;
        }

        /// <summary>
        /// Creates the account; it is stored as the signed-in user and goes on as a sign-in does.
        /// </summary>
        private async void EnviarCadastro()
        {
            var erro = Validar();
            if (erro != null)
            {
                UserDialogs.Instance.ShowError(erro, 2000);
                return;
            }

            UserDialogs.Instance.ShowLoading("Aguarde...");
            try
            {
                // An e-mail already in use stops the sign-up; the loading dialog is hidden first
                // so it does not stay over the error.
                if (await apiUsuario.GetUsuarioPorEmail(Email) != null)
                {
                    UserDialogs.Instance.HideLoading();
                    UserDialogs.Instance.ShowError("Email já cadastrado!", 2000);
                    return;
                }

                // The nested city object is cleared before posting; the flat IdCidade field keeps
                // the chosen city.
                _usuario.Ativo = true;
                _usuario.Cidade = null;
                var usuario = await apiUsuario.Post(_usuario);
                // The server's answer, not the local object, becomes the stored signed-in user.
                Configuracoes.Usuario = usuario;

                // An unverified account goes to SMS verification as the new root page instead of
                // home.
                if (!usuario.FlVerificado)
                {
                    UserDialogs.Instance.HideLoading();
                    Application.Current.MainPage = new NavigationPage(new FacebookVerificarSMS());
                    return;
                }

                Application.Current.MainPage = await App.GetHomePage(usuario);
            }
            catch (Exception)
            {
                // A failure in any step, including building the home page, shows the same
                // connection message.
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowError("Ocorreu um problema na conexão", 2000);
            }
        }

        /// <summary>
        /// Saves the signed-in user's changes and keeps them as the stored user.
        /// </summary>
        private async void AtualizarCadastro()
        {
            var erro = Validar();
            if (erro != null)
            {
                UserDialogs.Instance.ShowError(erro, 2000);
                return;
            }

            UserDialogs.Instance.ShowLoading("Aguarde...");
            try
            {
                // As in EnviarCadastro, the nested city is cleared and the flat fields are sent.
                _usuario.Cidade = null;
                await apiUsuario.Put(_usuario.Id, _usuario);
                // The user is read again after the update, so the stored user holds the server's
                // values.
                Configuracoes.Usuario = await apiUsuario.GetUsuario(_usuario.Id);
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.ShowSuccess("Cadastro atualizado com sucesso!", 2000);
            }
            catch (Exception)
            {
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
