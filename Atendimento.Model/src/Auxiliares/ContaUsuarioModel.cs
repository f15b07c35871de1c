/*
 * Plain data holder with an e-mail, a code, a current password and a new password.
 */
namespace Atendimento.Model.Auxiliares
{
    public class ContaUsuarioModel
    {
        public string Email { get; set; }

        public string Codigo { get; set; }
        public string Senha { get; set; }
        public string NovaSenha { get; set; }
    }
}
