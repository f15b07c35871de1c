/*
 * Age units; MESES is 3 and DIAS 2, so numeric order is not unit order, and NAO_INFORMADO marks no
 * computed age.
 */
using System;
using System.ComponentModel;

namespace Atendimento.Model.Enum
{
    public static partial class Enuns
    {
        public enum EnumTipoIdade
        {
            [Description("Ano(s)")]
            ANOS = 1,

            [Description("Mês(es)")]
            MESES = 3,

            [Description("Dia(s)")]
            DIAS = 2,
            
            [Description("Não informado")]
            NAO_INFORMADO = 4



        }
    }
}
