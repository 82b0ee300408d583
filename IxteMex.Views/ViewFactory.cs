/*
 * Hands out views from a per-type cache so screens are reused instead of rebuilt. GetView takes a
 * free cached view, or a new one, and then assigns the given data context. A cached view counts as
 * free when it is collapsed or has no logical parent. ResetCache drops every cached list, so later
 * requests construct fresh views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using IxteMex.Common;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    internal sealed class ViewFactory : IViewFactory
    {
        private readonly ViewCache cache = new ViewCache();

        private static readonly Type OrderEditViewType = typeof(OrderEditView);

        public T GetView<T>(object dataContext) where T: View, new()
        {
            var v = cache.GetView<T>();
            // Only OrderEditView's data-context assignment is profiled. For other types the using
            // target is null, which C# allows and simply does not dispose.
            using (v.GetType() == OrderEditViewType ? Profiler.Start("Navigation.OrderEditView") : null)
            {
                v.DataContext = dataContext;
            }
            return v;
        }

        public void ResetCache()
        {
            cache.Reset();
        }

        private sealed class ViewCache
        {
            /// <summary>
            /// Each value is a List&lt;T&gt; matching its type key, which makes the cast in
            /// GetOrCreateViewList hold.
            /// </summary>
            private readonly Dictionary<Type, IList> Views = new Dictionary<Type, IList>();

            public T GetView<T>() where T: View, new()
            {
                var viewList = GetOrCreateViewList<T>();
                return GetFirstAvailableOrNewView(viewList);
            }

            private static T GetFirstAvailableOrNewView<T>(IList<T> viewList) where T : View, new()
            {
                // The first free view in insertion order wins. Views leave the list only through
                // Reset, so a list grows only while all its views are in use.
                foreach (var view in viewList.Where(v => v.Visibility == Visibility.Collapsed || LogicalTreeHelper.GetParent(v) == null))
                {
                    return view;
                }
                var newView = new T();
                viewList.Add(newView);
                return newView;
            }

            private List<T> GetOrCreateViewList<T>() where T : View, new()
            {
                var type = typeof(T);
                if (!Views.ContainsKey(type))
                {
                    Views[type] = new List<T>();
                }

                return (List<T>)Views[type];
            }

            public void Reset()
            {
                Views.Clear();
            }
        }
    }
}
