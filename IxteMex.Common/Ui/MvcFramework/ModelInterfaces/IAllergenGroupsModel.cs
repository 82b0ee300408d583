/*
 * Model contract pairing a title with component strings.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IAllergenGroupsModel
    {
        string Title { get; set; }
        /// <summary>
        /// Callers replace the whole collection; it cannot be edited through here.
        /// </summary>
        System.Collections.Generic.IReadOnlyCollection<string> Components { get; set; }
    }
}
