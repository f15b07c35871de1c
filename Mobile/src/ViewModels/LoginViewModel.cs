/*
 * Holds the login, password-change and code fields as plain properties, with no change
 * notification.
 */
namespace Mobile.ViewModels
{
    public class LoginViewModel
    {
        public string Email { get; set; }
        public string Senha { get; set; }
        public string ConfirmarSenha { get; set; }
        public string NovaSenha { get; set; }
        public string Codigo { get; set; }
    }
}
