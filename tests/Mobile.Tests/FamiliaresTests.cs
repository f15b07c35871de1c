/*
 * A single long test follows a family member from creation to deactivation. It covers validation
 * of an empty name, the address from the postcode, editing the age, filling and clearing a medical
 * record, and removal from the list. Saved values are checked on the screen; the record is also
 * read back from the server with apiUsuario and apiPaciente inside Aparelho.Invocar. Each step
 * depends on the state left by the one before, so the order must stay.
 */
using System.Linq;
using Xunit;

namespace Mobile.Tests
{
    /// <summary>Family members and medical records.</summary>
    [Collection("app")]
    public class FamiliaresTests
    {
        readonly Ambiente a;
        public FamiliaresTests(Ambiente ambiente) { a = ambiente; }

        [Fact]
        public void AdicionarEditarFichaEDesativar()
        {
            a.CriarUsuario("familia@exemplo.com", "senha123", verificado: true);
            var t = a.Entrar("familia@exemplo.com", "senha123");
            t.Esperar("Monitoramento");
            t.Comando("gps -23.5649 -46.6519");
            t.Comando("menu");
            a.Em("tocar", "Familiares");
            t.Esperar("Pessoa familia@exemplo.com");
            a.Em("tocar", "Adicionar Familiar");
            t.Esperar("Dados obrigatórios");

            // Saved without a name: the validator's message, nothing sent.
            a.Em("tocar", "(botão) Salvar");
            // Saving with an empty name must stop at the validator's message.
            t.Esperar("'Nome' não pode ser vazio.");

            a.Em("escrever", "Nome:", "Lucas Filho");
            a.Em("escolher", "(escolha) Sexo", "MASCULINO");
            a.Em("escrever", "CEP:", "01001000");
            t.Esperar("Endereço: Praça da Sé");
            // The state is picked first so the city list fills, and SÃO PAULO must appear before
            // it can be chosen.
            a.Em("escolher", "(escolha) Estado", "SP");
            t.Esperar("SÃO PAULO");
            a.Em("escolher", "(escolha) Cidade", "SÃO PAULO");
            a.Em("escolher", "Tipo Idade", "Ano(s)");
            // The age field is found by its empty value "] : 0" and set to 8.
            a.Em("escrever", "] : 0", "8");
            a.Em("tocar", "(botão) Salvar");
            // After saving, the page shows the deactivation button along with the saved fields.
            t.Esperar("Desativar Paciente");
            var tela = t.Esperar("Nome: Lucas Filho");
            Assert.Contains("Endereço: Praça da Sé", tela);
            Assert.Contains("] : 8", tela);
            t.Comando("voltar");
            t.Esperar("Lucas Filho");
            // The list keeps the user's own row next to the new member.
            Assert.Contains("Pessoa familia@exemplo.com", t.Tela());

            // Change the age, save, and the list and a new open show it.
            a.Em("tocar", "Lucas Filho");
            t.Esperar("Nome: Lucas Filho");
            // The field is now found by its current value, 8.
            a.Em("escrever", "] : 8", "9");
            a.Em("tocar", "(botão) Salvar");
            t.Esperar("Desativar Paciente");
            t.Esperar("] : 9");
            t.Comando("voltar");
            t.Esperar("Lucas Filho");
            a.Em("tocar", "Lucas Filho");
            t.Esperar("] : 9");

            // Medical record.
            a.Em("tocar", "Adicionar Ficha Medica");
            t.Esperar("Cadastro da Ficha Médica");
            a.Em("escrever", "Número do SUS:", "123456789012345");
            a.Em("escolher", "tipo sanguíneo?:", "O+");
            // Depois gives the index of the element after the label, so this taps the plan switch,
            // which reveals the plan name field.
            t.Comando("tocar " + a.Depois("Possui plano de saúde?"));
            t.Esperar("Nome do plano de saúde");
            t.Comando($"escrever {a.Depois("Nome do plano de saúde")} Saúde Total");
            t.Comando("tocar " + a.Depois("uso regular de algum medicamento?"));
            t.Esperar("Qual?");
            // Adding 1 reaches the text field after the switch that follows the medication
            // question, the one labelled Qual?.
            t.Comando($"escrever {a.Depois("uso regular de algum medicamento?") + 1} Losartana");
            t.Comando("tocar " + a.Depois("É gestante?"));
            t.Esperar("Semanas de gravidez");
            t.Comando($"escrever {a.Depois("Semanas de gravidez")} 12");
            // Text that is not a whole number keeps the weeks typed before.
            Assert.Null(t.Comando($"escrever {a.Depois("Semanas de gravidez")} 2.5"));
            a.Em("tocar", "(botão) Salvar");
            t.Esperar("Lucas Filho");

            // Opened again: the values are there.
            a.Em("tocar", "Adicionar Ficha Medica");
            tela = t.Esperar("Número do SUS: 123456789012345");
            Assert.Contains("tipo sanguíneo?: O+", tela);
            Assert.Contains(": Saúde Total", tela);
            Assert.Contains("Qual?: Losartana", tela);

            // The plan switched off: its texts are cleared before the record is sent.
            t.Comando("tocar " + a.Depois("Possui plano de saúde?"));
            a.Em("tocar", "(botão) Salvar");
            t.Esperar("Lucas Filho");
            var ficha = Stubs.Aparelho.Invocar(async () =>
            {
                var usuario = await Mobile.SAL.apiUsuario.GetUsuarioPorEmail("familia@exemplo.com");
                // Single throws unless exactly one of this user's patients is named Lucas Filho.
                var filho = (await Mobile.SAL.apiPaciente.GetPacientes(usuario.Id)).Single(p => p.Nome == "Lucas Filho");
                return await Mobile.SAL.apiPaciente.GetFichaMedica(filho.Id);
            }).Result;
            Assert.False(ficha.FlPossuiPlanoSaude);
            // The plan name is null on the server because the switch was off at save.
            Assert.Null(ficha.NmPlano);
            Assert.Equal("Losartana", ficha.NmMedicamento);
            // The value is 12, not 2.5, because the later text was not a whole number.
            Assert.Equal(12, ficha.SemanasGravidez);

            // Deactivate: the member leaves the list.
            t.Esperar("Desativar Paciente");
            a.Em("tocar", "Desativar Paciente");
            t.Esperar("Deseja realmente excluir o paciente?");
            // Confirming the deactivation returns to the family list.
            t.Comando("responder Sim");
            t.Esperar("Adicionar Familiar");
            Assert.DoesNotContain("Lucas Filho", t.Esperar("Pessoa familia@exemplo.com"));

            // The user's own row opens Meus Dados.
            a.Em("tocar", "Pessoa familia@exemplo.com");
            t.Esperar("Meus Dados");
        }
    }
}
