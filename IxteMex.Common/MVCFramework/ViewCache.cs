/*
 * Keeps one view instance per view type for the whole application through the static Instance.
 * GetView returns the cached instance when one exists; otherwise it creates one with the
 * parameterless constructor and stores it, so later requests for the same type get that same
 * object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Common.MVCFramework
{
    public sealed class ViewCache
    {
        private readonly Dictionary<Type, UserControl> viewCache = new Dictionary<Type, UserControl>();

        private ViewCache()
        {
        }

        [NotNull]
        public TView GetView<TView>() where TView: View, new()
        {
            Type type = typeof(TView);

            TView view;

            UserControl cacheEntry;

            if (viewCache.TryGetValue(type, out cacheEntry))
            {
                view = (TView)cacheEntry;
            }
            else
            {
                view = new TView();
                viewCache[type] = view;
            }

            return view;
        }

        [NotNull]
        public static readonly ViewCache Instance = new ViewCache();
    }
}
