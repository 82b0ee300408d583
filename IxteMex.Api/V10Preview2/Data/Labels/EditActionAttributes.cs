using System;

// Markers the preview's edit actions carry; nothing in this build reads them.
namespace IxteMex.Api.V10Preview2.Data.Labels
{
    /// <summary>Marks an edit action property that must be set.</summary>
    internal sealed class RequiredAttribute : Attribute
    {
    }

    /// <summary>Marks the property that holds the predefined id of the entity the action creates.</summary>
    internal sealed class HasIdFieldAttribute : Attribute
    {
    }
}

namespace IxteMex.Api.V10Preview2.Editors
{
    /// <summary>
    /// Texts shared by the edit actions' code analysis attributes.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Why an action class that no code creates is kept: the edit session creates its actions by reflection.
        /// </summary>
        public const string InstantiatedUsingReflectionJustification = "Instantiated using reflection by the edit session.";
    }

    /// <summary>The kernel entity an edit action's parameter stands for.</summary>
    internal enum KernelCoverage
    {
        KernelBaseOrder,
        KernelDeliveryOrder,
        KernelCookingOrderItem
    }

    /// <summary>Marks a parameter of an edit action's Apply/CheckArguments.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class ConsoleParameterAttribute : Attribute
    {
        public ConsoleParameterAttribute()
        {
        }

        public ConsoleParameterAttribute(KernelCoverage coverage)
        {
            Coverage = coverage;
        }

        public KernelCoverage Coverage { get; }
    }

    /// <summary>The members a code analysis rule looks at.</summary>
    [Flags]
    internal enum AccessFlags
    {
        None = 0,
        PublicProperties = 1,
        InstanceMembers = 2
    }

    /// <summary>Which members of an edit action code analysis checks.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class CodeQualityAnalysisAttribute : Attribute
    {
        public AccessFlags Access { get; set; }

        public AccessFlags PrincipalAccess { get; set; }
    }

    /// <summary>How an edit action is serialized: with FieldsOnly, by its fields alone.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class SmartSerializableAttribute : Attribute
    {
        public bool FieldsOnly { get; set; }
    }
}
