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
            a.Em("escrever", "CEP:", "01310100");
            t.Esperar("Endereço: Avenida Paulista");
            a.Em("tocar", "(botão) Salvar");
            // A new account goes on as a sign-in does: the phone check, then home.
            t.Esperar("Monitoramento");
            var usuario = Stubs.Aparelho.Invocar(() => Mobile.SAL.apiUsuario.GetUsuarioPorEmail("carlos@exemplo.com")).Result;
            Assert.Equal("Carlos Lima", usuario.Nome);
            Assert.Equal("01310100", usuario.CEP);
            Assert.True(usuario.FlVerificado);
        }
    }
}
