/*
 * Startup flags, set once at initialization; both default to false.
 */
namespace IxteMex.Main
{
    public sealed class AppStartupOptions
    {
        public bool EntitiesStorageDeletingRequested { get; init; } = false;
        public bool HideWindowOnStart { get; init; } = false;
    }
}
