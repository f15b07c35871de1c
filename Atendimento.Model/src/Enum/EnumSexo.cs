/*
 * Sex options with display texts, numbered from 1; NAO_INFORMADO (3) covers an unstated choice.
 */
using System;
using System.ComponentModel;

namespace Atendimento.Model.Enum
{
    public static partial class Enuns
    {
        public enum EnumSexo
        {
            [Description("Masculino")]
            MASCULINO = 1,

            [Description("Feminino")]
            FEMININO = 2,

            [Description("Não informado")]
            NAO_INFORMADO = 3
        }
    }
}
