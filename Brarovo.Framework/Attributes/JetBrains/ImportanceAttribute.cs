using System;

namespace Brarovo.Framework.Attributes.JetBrains
{
    /// <summary>How much the marked parameter matters to the check it is passed to (015 V9 actions mark theirs <see cref="Essential"/>).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public sealed class ImportanceAttribute : Attribute
    {
        public const string Essential = nameof(Essential);

        public ImportanceAttribute(string importance)
        {
            Importance = importance;
        }

        public string Importance { get; }
    }
}
