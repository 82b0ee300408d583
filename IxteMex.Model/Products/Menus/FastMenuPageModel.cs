/*
 * Represents one named page tab of the fast menu. The name is fixed at construction, and the
 * owning menu reuses the model while the name at its position stays the same. The owning menu sets
 * the selection flag and the grid column and row; when no page names are configured, it builds
 * pages from the six default names.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Model.Products.Menus
{
    /// <summary> Страница быстрого меню. </summary>
    internal sealed class FastMenuPageModel : ModelBase<FastMenuPageModel>,
                                              IFastMenuPageModel
    {
        /// <summary>
        /// Fallback names, taken in order and cut to the number of page cells the owning grid
        /// holds.
        /// </summary>
        private static readonly IReadOnlyCollection<string> DefaultPages =
            new string[]
                {
                    @"I",
                    @"II",
                    @"III",
                    @"IV",
                    @"V",
                    @"VI"
                };

        #region Dependency Properties
        public static readonly DependencyProperty IsSelectedProperty =
            Register(o => o.IsSelected);
        public static readonly DependencyProperty ColumnIndexProperty =
            Register(o => o.ColumnIndex);
        public static readonly DependencyProperty RowIndexProperty =
            Register(o => o.RowIndex);
        #endregion // Dependency Properties

        internal static IEnumerable<string> DefaultPageNames
        {
            get { return DefaultPages; }
        }

        /// <summary>
        /// Инициализирует модель.
        /// </summary>
        /// <exception cref="ArgumentNullException"><i>pageName</i> is <see langword="null"/>.</exception>
        public FastMenuPageModel(string pageName)
        {
            if (pageName == null) throw new ArgumentNullException(nameof(pageName));

            // Name never changes; FastMenuModel compares it to decide whether to keep this model
            // on rebuild.
            Name = pageName;
        }

        /// <summary>
        /// Возвращает отображаемое имя модели страницы быстрого меню.
        /// </summary>
        public string Name { get; }

        /// <summary> Возвращает отображаемое имя модели страницы быстрого меню.</summary>
        /// <returns> Отображаемое имя модели страницы меню. </returns>
        public override string ToString()
        {
            // Gives the display name so a bound control can show the page without a template.
            return Name;
        }

        /// <summary>
        /// Set by FastMenuModel when CurrentPage changes; only the selected page should hold true.
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Zero-based grid position, worked out by the owner from the page's order in the list.
        /// </summary>
        public int ColumnIndex
        {
            get { return (int) GetValue(ColumnIndexProperty); }
            set { SetValue(ColumnIndexProperty, value); }
        }

        public int RowIndex
        {
            get { return (int) GetValue(RowIndexProperty); }
            set { SetValue(RowIndexProperty, value); }
        }

    }
}
