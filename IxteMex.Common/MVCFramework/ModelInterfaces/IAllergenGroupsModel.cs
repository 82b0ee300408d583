/*
 * An allergen group for display: a title and its component names.
 */
using System.Collections.Generic;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAllergenGroupsModel
    {
        string Title { get; set; }
        IReadOnlyCollection<string> Components { get; set; }
    }
}
