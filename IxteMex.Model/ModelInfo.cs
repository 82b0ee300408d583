namespace IxteMex.Model
{
    /// <summary>
    /// Names of the MEF part metadata that the front's model exports carry.
    /// </summary>
    internal static class ModelInfo
    {
        /// <summary>The metadata key under which an export names its model class.</summary>
        public const string ModelName = "ModelName";
    }
}
