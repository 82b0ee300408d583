/*
 * Code-behind for a view that builds its XAML-declared components on construction and offers a
 * static comparer ordering document entries by the name of their authorizing user.
 */
using System;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;

namespace IxteMex.Views.CurrentOrders
{
    /// <summary>
    /// Interaction logic for CurrentDocumentsView.xaml
    /// </summary>
    public sealed partial class CurrentDocumentsView : Common.Ui.MvcFramework.View
    {
        public CurrentDocumentsView()
        {
            InitializeComponent();
        }

        public static int CompareDocumentsByAuthorizedUsers(object obj1, object obj2)
        {
            var document1 = obj1 as IDocumentInfoModel;
            var document2 = obj2 as IDocumentInfoModel;

            // Equal references, including two nulls, compare as equal; otherwise a null or
            // non-document argument sorts before any document.
            if (document1 == document2)
            {
                return 0;
            }
            if (document2 == null)
            {
                return 1;
            }
            if (document1 == null)
            {
                return -1;
            }

            // Ordinal comparison is case-sensitive, so "Zed" sorts before "adam".
            return string.Compare(document1.Document.AuthorizedBy.Name, document2.Document.AuthorizedBy.Name, StringComparison.Ordinal);
        }
    }
}
