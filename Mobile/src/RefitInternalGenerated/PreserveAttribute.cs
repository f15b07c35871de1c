using System;

namespace RefitInternalGenerated
{
    #if ! META_DATA_ONLY

    #pragma warning disable 1591

    [global::System.AttributeUsageAttribute(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : global::System.Attribute
    {
        public PreserveAttribute ()
        {
        }

        public System.Boolean AllMembers;
        public System.Boolean Conditional;
    }

    #pragma warning restore 1591
    #endif
}
