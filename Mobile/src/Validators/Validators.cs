using Atendimento.Model;
using FluentValidation;
using static Atendimento.Model.Enum.Enuns;

namespace Mobile.Validators
{
    /// <summary>
    /// A request needs the patient's name and sex and the complaint; messages are in Portuguese.
    /// </summary>
    public class AtendimentoPageValidation : AbstractValidator<Atendimento.Model.Atendimento>
    {
        public AtendimentoPageValidation()
        {
            RuleFor(a => a.Paciente.Nome).NotEmpty().WithMessage("'Paciente' não pode ser vazio.");
            RuleFor(a => a.Paciente.IdSexo).NotEqual(EnumSexo.NAO_INFORMADO).WithMessage("'Sexo' não pode ser vazio.");
            RuleFor(a => a.QueixaPrimaria).NotEmpty().WithMessage("'Queixa principal' não pode ser vazio.");
        }
    }

    /// <summary>
    /// A family member needs a name.
    /// </summary>
    public class CadastroPacientePageValidation : AbstractValidator<Paciente>
    {
        public CadastroPacientePageValidation()
        {
            RuleFor(p => p.Nome).NotEmpty().WithMessage("'Nome' não pode ser vazio.");
        }
    }

    /// <summary>
    /// The record's texts fit the lengths the model stores.
    /// </summary>
    public class FichaMedicaPageValidation : AbstractValidator<FichaMedica>
    {
        public FichaMedicaPageValidation()
        {
            RuleFor(f => f.NrSUS).MaximumLength(30).WithMessage("'Número do SUS' deve ter no máximo 30 caracteres.");
            RuleFor(f => f.NrPlano).MaximumLength(30).WithMessage("'Número do plano' deve ter no máximo 30 caracteres.");
            RuleFor(f => f.NmPlano).MaximumLength(60).WithMessage("'Nome do plano' deve ter no máximo 60 caracteres.");
            RuleFor(f => f.TelefonePlano).MaximumLength(60).WithMessage("'Telefone do plano' deve ter no máximo 60 caracteres.");
        }
    }
}
