/*
 * Status codes for an atendimento: API-side states, app-side states and the outcome of a cancel
 * request. The first two carry Description texts for display and for lookup through
 * ReflectionHelpers. The cancellation outcomes have none, so Description() returns their member
 * names.
 */
using System;
using System.ComponentModel;

namespace Atendimento.Model.Enum
{
    public static partial class Enuns
    {
        public enum EnumAtendimentoStatusApi
        {
            [Description("NOVO")]
            NOVO = 1,
            [Description("EM ANDAMENTO")]
            EM_ANDAMENTO = 2,
            [Description("DUPLICADO")]
            DUPLICADO = 3
        }

        public enum EnumAtendimentoStatus
        {
            [Description("Aberto")]
            ABERTO = 1,
            [Description("Recebido")]
            RECEBIDO = 2,
            [Description("Concluído")]
            CONCLUIDO = 3,
            [Description("Cancelado")]
            CANCELADO = 4
        }

        public enum EnumCancelamentoStatus
        {
            NAO_CANCELADO = 1,
            JA_CANCELADO = 2,
            CANCELADO_COM_SUCESSO = 3
        }
    }
}
