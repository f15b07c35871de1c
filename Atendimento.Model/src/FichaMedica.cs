namespace Atendimento.Model
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using System.Text;
    using global::Atendimento.Model.Auxiliares;
    using static global::Atendimento.Model.Enum.Enuns;

    /// <summary>
    /// Classe ficha médica
    /// </summary>
    [DataContract(IsReference = true)]
    [Table(nameof(FichaMedica))]
    public class FichaMedica
    {
        /// <summary>
        /// Construtor
        /// </summary>
        public FichaMedica()
        {
            // Starts the blood type at NAO_INFORMADO so that a new record has an explicit "not
            // informed" value. ToString relies on this value to skip the blood type line.
            this.IdTipoSanguineo = EnumTipoSanguineo.NAO_INFORMADO;
        }

        /// <summary>
        /// Id do paciente
        /// </summary>
        [Key]
        [ForeignKey(nameof(Paciente))]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [DataMember]
        public Guid IdPaciente { get; set; }

        /// <summary>
        /// Número do SUS
        /// </summary>
        [StringLength(30, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Número do SUS")]
        public string NrSUS { get; set; }

        /// <summary>
        /// Tipo sanguíneo
        /// </summary>
        [ForeignKey(nameof(TipoSanguineo))]
        [DataMember]
        [Description("Qual seu tipo sanguíneo?")]
        public EnumTipoSanguineo IdTipoSanguineo { get; set; }

        /// <summary>
        /// Tipo sanguíneo
        /// </summary>
        public virtual TipoSanguineo TipoSanguineo { get; set; }

        /// <summary>
        /// Flag que indica que o paciente possui plano de saúde
        /// </summary>
        [DataMember]
        [Description("Possui plano de saúde?")]
        public bool FlPossuiPlanoSaude { get; set; }

        /// <summary>
        /// Nome do plano
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Nome do plano de saúde")]
        public string NmPlano { get; set; }

        /// <summary>
        /// Número do usuário no plano
        /// </summary>
        [StringLength(30, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Número do usuário no plano de saúde")]
        public string NrPlano { get; set; }

        /// <summary>
        /// Telefone do convênio
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Telefone do plano de saúde")]
        public string TelefonePlano { get; set; }

        /// <summary>
        /// Flag que indica que o paciente usa medicamentos
        /// </summary>
        [DataMember]
        [Description("Você faz uso regular de algum medicamento?")]
        public bool FlUsoMedicamento { get; set; }

        /// <summary>
        /// Nome do medicamento
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Faz uso regular do medicamento")]
        public string NmMedicamento { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem alergia medicamentosa
        /// </summary>
        [DataMember]
        [Description("Alergia a medicamentos?")]
        public bool FlAlergiaMedicamento { get; set; }

        /// <summary>
        /// Nome da alergia medicamentosa
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Alergia dos medicamentos")]
        public string NmAlergiaMedicamento { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem alergia alimentar
        /// </summary>
        [DataMember]
        [Description("Alergia alimentar?")]
        public bool FlAlergiaAlimentar { get; set; }

        /// <summary>
        /// Nome da alergia alimentar
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Alergia dos alimentos")]
        public string NmAlergiaAlimentar { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem alergia a animais
        /// </summary>
        [DataMember]
        [Description("Alergia a animais?")]
        public bool FlAlergiaAnimais { get; set; }

        /// <summary>
        /// Nome da alergia animal
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Alergia dos animais")]
        public string NmAlergiaAnimais { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem alergia a produtos químicos
        /// </summary>
        [DataMember]
        [Description("Alergia a produtos químicos?")]
        public bool FlAlergiaProdutosQuimicos { get; set; }

        /// <summary>
        /// Nome da alergida a produtos químicos
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Alergia dos produtos químicos")]
        public string NmAlergiaProdutosQuimicos { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem deficiencia motora
        /// </summary>
        [DataMember]
        [Description("Possui deficiência motora?")]
        public bool FlDeficienciaMotora { get; set; }

        /// <summary>
        /// Nome da deficiência motora
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Possui deficiência motora")]
        public string NmDeficienciaMotora { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem deficiencia auditiva
        /// </summary>
        [DataMember]
        [Description("Possui deficiência auditiva?")]
        public bool FlDeficienciaAuditiva { get; set; }

        /// <summary>
        /// Nome da deficiência auditiva
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Possui deficiência auditiva")]
        public string NmDeficienciaAuditiva { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem deficiencia de fala
        /// </summary>
        [DataMember]
        [Description("Possui deficiência de fala?")]
        public bool FlDeficienciaFala { get; set; }

        /// <summary>
        /// Nome da deficiência de fala
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Possui deficiência de fala")]
        public string NmDeficienciaFala { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem deficiencia visual
        /// </summary>
        [DataMember]
        [Description("Possui deficiência visual?")]
        public bool FlDeficienciaVisual { get; set; }

        /// <summary>
        /// Nome da deficiência de visual
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Possui deficiência de visual")]
        public string NmDeficienciaVisual { get; set; }

        /// <summary>
        /// Flag que indica que o paciente tem doenças cronicas
        /// </summary>
        [DataMember]
        [Description("Possui doenças crônicas?")]
        public bool FlDoencasCronicas { get; set; }

        /// <summary>
        /// Nome da doeça cronica
        /// </summary>
        [StringLength(60, ErrorMessage = "Máximo de caracteres é: {1}")]
        [DataMember]
        [Description("Possui doenças crônicas")]
        public string NmDoencasCronicas { get; set; }

        /// <summary>
        /// Flag que indica que o paciente é gestante
        /// *Somente para pacientes do sexo feminino
        /// </summary>
        [DataMember]
        [Description("É gestante?")]
        public bool FlGestante { get; set; }

        /// <summary>
        /// As semanas de gestação
        /// </summary>
        [DataMember]
        [Description("Semanas de gravidez")]
        public int? SemanasGravidez { get; set; }

        /// <summary>
        /// Paciente
        /// </summary>
        [DataMember]
        public virtual Paciente Paciente { get; set; }

        /// <summary>
        /// Descrição da classe
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Builds a multi-line summary that lists only the fields that carry information. Each
            // line is the field's Description attribute plus its value. An empty record yields an
            // empty string, not null.
            StringBuilder sb = new StringBuilder();
            // The SUS number has no flag, so it is shown whenever it is not blank or whitespace.
            if (!string.IsNullOrWhiteSpace(this.NrSUS))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NrSUS)) + ": " + this.NrSUS);
            }

            // NAO_INFORMADO is the default set by the constructor, so a record with no blood type
            // chosen adds no line here.
            if (this.IdTipoSanguineo != EnumTipoSanguineo.NAO_INFORMADO)
            {
                // This line uses a space instead of ": " because the tipo sanguíneo description is
                // phrased as a question. The result reads as the question followed by the enum's
                // own description, for example "Qual seu tipo sanguíneo? " followed by the type.
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.IdTipoSanguineo)) + " " + this.IdTipoSanguineo.Description());
            }

            // The plan name, number and phone are shown only while FlPossuiPlanoSaude is true.
            // Values left in those fields after the flag is cleared are kept on the entity but are
            // left out of the summary.
            if (this.FlPossuiPlanoSaude)
            {
                if (!string.IsNullOrWhiteSpace(this.NmPlano))
                {
                    sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmPlano)) + ": " + this.NmPlano);
                }

                if (!string.IsNullOrWhiteSpace(this.NrPlano))
                {
                    sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NrPlano)) + ": " + this.NrPlano);
                }

                if (!string.IsNullOrWhiteSpace(this.TelefonePlano))
                {
                    sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.TelefonePlano)) + ": " + this.TelefonePlano);
                }
            }

            // Each yes/no item follows the same rule: a line is added only when the flag is set
            // and its text is not blank. A flag set with no text adds nothing, and text kept under
            // a cleared flag is not shown.
            if (this.FlUsoMedicamento && !string.IsNullOrWhiteSpace(this.NmMedicamento))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmMedicamento)) + ": " + this.NmMedicamento);
            }

            if (this.FlAlergiaMedicamento && !string.IsNullOrWhiteSpace(this.NmAlergiaMedicamento))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmAlergiaMedicamento)) + ": " + this.NmAlergiaMedicamento);
            }

            if (this.FlAlergiaAlimentar && !string.IsNullOrWhiteSpace(this.NmAlergiaAlimentar))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmAlergiaAlimentar)) + ": " + this.NmAlergiaAlimentar);
            }

            if (this.FlAlergiaAnimais && !string.IsNullOrWhiteSpace(this.NmAlergiaAnimais))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmAlergiaAnimais)) + ": " + this.NmAlergiaAnimais);
            }

            if (this.FlAlergiaProdutosQuimicos && !string.IsNullOrWhiteSpace(this.NmAlergiaProdutosQuimicos))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmAlergiaProdutosQuimicos)) + ": " + this.NmAlergiaProdutosQuimicos);
            }

            if (this.FlDeficienciaMotora && !string.IsNullOrWhiteSpace(this.NmDeficienciaMotora))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmDeficienciaMotora)) + ": " + this.NmDeficienciaMotora);
            }

            if (this.FlDeficienciaAuditiva && !string.IsNullOrWhiteSpace(this.NmDeficienciaAuditiva))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmDeficienciaAuditiva)) + ": " + this.NmDeficienciaAuditiva);
            }

            if (this.FlDeficienciaFala && !string.IsNullOrWhiteSpace(this.NmDeficienciaFala))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmDeficienciaFala)) + ": " + this.NmDeficienciaFala);
            }

            if (this.FlDeficienciaVisual && !string.IsNullOrWhiteSpace(this.NmDeficienciaVisual))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmDeficienciaVisual)) + ": " + this.NmDeficienciaVisual);
            }

            if (this.FlDoencasCronicas && !string.IsNullOrWhiteSpace(this.NmDoencasCronicas))
            {
                sb.AppendLine(ReflectionHelpers.Description<FichaMedica>(nameof(this.NmDoencasCronicas)) + ": " + this.NmDoencasCronicas);
            }

            if (this.FlGestante)
            {
                // SemanasGravidez is nullable. When FlGestante is true but no weeks were set, the
                // interpolation prints nothing for the number, giving "Gestante com  semanas de
                // gravidez" with two spaces. The description is lower-cased to fit into the
                // sentence, and the ?. keeps a missing description from throwing.
                sb.AppendLine($"Gestante com {this.SemanasGravidez} {ReflectionHelpers.Description<FichaMedica>(nameof(this.SemanasGravidez))?.ToLower()}");
            }

            // Every AppendLine leaves a trailing newline, so the last one is trimmed here to keep
            // the summary free of a blank final line. TrimEnd takes the characters of
            // Environment.NewLine as a set, so any mix of '\r' and '\n' at the end is stripped.
            return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray());
        }
    }
}
