namespace Brarovo.Framework.Common.Diagnostics
{
    /// <summary>Justifications for suppressed code-analysis messages.</summary>
    public static class DiagnosticCaption
    {
        /// <summary>The code is written by a generator, so its shape is not changed by hand.</summary>
        public const string FilledByAutogenerator = "The code is filled by the autogenerator.";
    }
}
