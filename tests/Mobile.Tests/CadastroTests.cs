/*
 * Covers account creation, profile editing and password recovery through the screens, then checks
 * the stored result by reading users back with apiUsuario inside Aparelho.Invocar. The tests rely
 * on the shared Ambiente to create verified users, sign in and read the server's output. They also
 * rely on the "app" collection running them one after another. Password changes are confirmed by
 * signing in or reaching home with the new password.
 */
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Create an account and edit my data.</summary>
    [Collection("app")]
    public class CadastroTests
    {
        readonly Ambiente a;
        public CadastroTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void CriarContaPreencheOEnderecoPeloCepEEntra()
        {
            var t = a.Novo();
            t.Esperar("Acessar");
            a.Em("tocar", "Criar Conta");
            t.Esperar("Dados obrigatórios");
            a.Em("escrever", "Nome:", "Carlos Lima");
            a.Em("escrever", "Senha:", "abc12345");
            a.Em("escrever", "Confirmar Senha:", "abc12345");
            a.Em("escrever", "Email:", "carlos@exemplo.com");
            a.Em("escrever", "DDD:", "11");
            a.Em("escrever", "Telefone:", "955554444");
            a.Em("escolher", "(escolha) Sexo", "MASCULINO");
            // The birth date is typed as digits into the field just after its label, and the
            // screen must show it masked as 12/04/1985.
            t.Comando($"escrever {a.Depois("Data Nascimento:")} 12041985");
            Assert.Contains("] : 12/04/1985", t.Tela());
            // The three-digit "119" must not be taken: the field still reads 11.
            a.Em("escrever", "DDD:", "119");
            Assert.Contains("DDD: 11", t.Tela());
            // The postcode alone must fill the address, here with Avenida Paulista.
            a.Em("escrever", "CEP:", "01310100");
            t.Esperar("Endereço: Avenida Paulista");
            a.Em("tocar", "(botão) Salvar");
            // A new account goes on as a sign-in does: the phone check, then home.
            t.Esperar("Monitoramento");
            // Reads the saved user back through the app's own API call, and .Result blocks until
            // that task finishes.
            var usuario = Stubs.Aparelho.Invocar(() => Mobile.SAL.apiUsuario.GetUsuarioPorEmail("carlos@exemplo.com")).Result;
            Assert.Equal("Carlos Lima", usuario.Nome);
            Assert.Equal("01310100", usuario.CEP);
            // The city the postcode chose on the first state picked.
            Assert.Equal(3550308, usuario.IdCidade);
            // The new account is marked verified after the phone check that followed saving.
            Assert.True(usuario.FlVerificado);
            // Only the date part is compared, so any time stored with the birth date does not
            // matter.
            Assert.Equal(new System.DateTime(1985, 4, 12), usuario.DataNascimento.Value.Date);

            // A second account in the same run, after signing out.
            t.Comando("menu");
            a.Em("tocar", "Sair");
            t.Esperar("Acessar");
            a.Em("tocar", "Criar Conta");
            t.Esperar("Dados obrigatórios");
            a.Em("escrever", "Nome:", "Beatriz Lima");
            a.Em("escrever", "Senha:", "xyz98765");
            a.Em("escrever", "Confirmar Senha:", "xyz98765");
            a.Em("escrever", "Email:", "beatriz@exemplo.com");
            a.Em("escrever", "DDD:", "11");
            a.Em("escrever", "Telefone:", "944443333");
            // Sex, birth date and postcode are left empty here, and saving must still reach home.
            a.Em("tocar", "(botão) Salvar");
            t.Esperar("Monitoramento");
            Assert.Equal("Beatriz Lima", Stubs.Aparelho.Invocar(() => Mobile.SAL.apiUsuario.GetUsuarioPorEmail("beatriz@exemplo.com")).Result.Nome);
        }
    
        [Fact]
        public void MeusDadosGuardaOTelefoneEAlterarSenha()
        {
            a.CriarUsuario("dados@exemplo.com", "senha123", verificado: true);
            var t = a.Entrar("dados@exemplo.com", "senha123");
            t.Esperar("Monitoramento");
            t.Comando("menu");
            a.Em("tocar", "Meus Dados");
            // The user made by CriarUsuario appears as "Pessoa" followed by the e-mail.
            t.Esperar("Nome: Pessoa dados@exemplo.com");
            a.Em("escrever", "Telefone:", "933332222");
            a.Em("tocar", "(botão) Salvar");
            t.Esperar("Cadastro atualizado com sucesso!");

            // Restarting with apagarDados false keeps stored data, so the user stays signed in and
            // the saved phone must come back.
            t.Reiniciar(apagarDados: false);
            t.Esperar("Monitoramento");
            t.Comando("menu");
            a.Em("tocar", "Meus Dados");
            t.Esperar("Telefone: 933332222");

            a.Em("tocar", "Toque para alterar sua senha");
            t.Esperar("Informe sua senha antiga");
            a.Em("escrever", "Senha atual:", "senha123");
            // "abc" has three characters, below the six the message demands, so the change is
            // refused.
            a.Em("escrever", "Nova senha:", "abc");
            a.Em("escrever", "Confirmar senha:", "abc");
            a.Em("tocar", "(botão) Alterar senha");
            t.Esperar("A senha deve possuir pelo menos 6 caracteres.");
            a.Em("escrever", "Nova senha:", "nova1234");
            a.Em("escrever", "Confirmar senha:", "nova1234");
            a.Em("tocar", "(botão) Alterar senha");
            t.Esperar("Senha alterada com sucesso!");

            // Signing in again with the new password proves the server stored it.
            a.Entrar("dados@exemplo.com", "nova1234").Esperar("Monitoramento");
        }

        [Fact]
        public void EsqueceuASenhaComCodigoDoEmail()
        {
            a.CriarUsuario("esqueci@exemplo.com", "senha123", verificado: true);
            var t = a.Novo();
            t.Esperar("Acessar");
            a.Em("tocar", "esqueceu a senha?");
            t.Esperar("Enviar email");
            a.Em("escrever", "E-mail:", "esqueci@exemplo.com");
            a.Em("tocar", "Enviar email");
            // The code never appears on screen, so the test reads it from the server's output once
            // the recovery line for this e-mail appears.
            a.EsperarServidor("recuperação de senha para esqueci@exemplo.com");
            var codigo = System.Text.RegularExpressions.Regex.Match(a.SaidaServidor.ToString(), @"esqueci@exemplo.com: código (\d{4})").Groups[1].Value;
            t.Esperar("Confirmar código");

            // A code too short, then a wrong one, then the right one: each try asks with the e-mail.
            a.Em("escrever", "Código:", codigo.Substring(0, 3));
            a.Em("tocar", "Confirmar código");
            t.Esperar("Código inválido");
            // Picks a four-digit code that surely differs: "4321" when the real code is "1234",
            // and "1234" otherwise.
            var errado = codigo == "1234" ? "4321" : "1234";
            a.Em("escrever", "Código:", errado);
            a.Em("tocar", "Confirmar código");
            t.Esperar("Código inválido");
            a.Em("escrever", "Código:", codigo);
            a.Em("tocar", "Confirmar código");
            t.Esperar("Informe sua nova senha e confirme.");
            a.Em("escrever", "Nova senha:", "trocada99");
            a.Em("escrever", "Confirmar senha:", "trocada99");
            a.Em("tocar", "(botão) Alterar senha");
            // Once the new password is set, the app signs in and goes home.
            t.Esperar("Monitoramento");
        }
    }
}
