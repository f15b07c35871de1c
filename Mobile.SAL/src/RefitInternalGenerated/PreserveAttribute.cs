using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Refit;
using Atendimento.Model;
using Atendimento.Model.Auxiliares;
using static Atendimento.Model.Enum.Enuns;
using Mobile.SAL.GoogleApi.Auxiliares;

// Preserves generated class when building as a library
namespace RefitInternalGenerated
{
    /// <summary>
    /// A decorator for a type or member that lets the linker know
    /// that it should not be aggressively stripped.
    /// </summary>
    [System.AttributeUsage (
        System.AttributeTargets.Class | System.AttributeTargets.Constructor | 
        System.AttributeTargets.Delegate | System.AttributeTargets.Enum | 
        System.AttributeTargets.Event | System.AttributeTargets.Field | 
        System.AttributeTargets.Interface | System.AttributeTargets.Method | 
        System.AttributeTargets.Property | System.AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// When true, the linker keeps every member of the decorated type, not just the type
        /// itself.
        /// </summary>
        public bool AllMembers;
        /// <summary>
        /// When true, the decorated member is kept only if its declaring type is kept.
        /// </summary>
        public bool Conditional;
    }
}
