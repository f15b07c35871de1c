/*
 * Blood types whose Description holds the usual notation, numbered 1 to 8, with the positive types
 * before the negative ones.
 */
using System;
using System.ComponentModel;

namespace Atendimento.Model.Enum
{
    public static partial class Enuns
    {
        public enum EnumTipoSanguineo
        {
            [Description("A+")]
            A_Positivo = 1,
            [Description("B+")]
            B_Positivo = 2,
            [Description("AB+")]
            AB_Positico = 3,
            [Description("O+")]
            O_Positivo = 4,
            [Description("A-")]
            A_Negativo = 5,
            [Description("B-")]
            B_Negativo = 6,
            [Description("AB-")]
            AB_Negativo = 7,
            [Description("O-")]
            O_Negativo = 8,
            /// <summary>
            /// As 0, this is the default of an unset field of this type, so an unassigned value
            /// reads as "Não sabe".
            /// </summary>
            [Description("Não sabe")]
            NAO_INFORMADO = 0
        }
    }
}
