/*
 * Presents a fixed-size window over a read-only, change-notifying source list. The list itself
 * holds visibleItemsCount slots, each filled from the source starting at itemOffset, with
 * default(T) in slots past the end of the source. The window is refilled and ProxyListUpdated is
 * raised whenever the offset, the slot count or the source changes. An optional
 * ScrollProxyOffsetData object supplies the starting offset and receives every offset set through
 * ItemOffset, so the position can be kept outside one proxy instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace IxteMex.Common.Ui.CustomControls
{
    public class ScrollProxyOffsetData
    {
        #region Public Properties
        
        public int Offset { get; set; }
        
        #endregion
    }
    
    public sealed class ScrollProxyList<T> : List<T>, IScrollProxyList, IDisposable
    {
        #region Public Properties and Methods
        
        /// <summary>
        /// The generic constraint lets one object serve as both the change notifier and the indexed
        /// collection. The constructor subscribes to its CollectionChanged at once, so Dispose is
        /// what detaches the proxy from the source.
        /// </summary>
        public static ScrollProxyList<T> Create<TSource>(TSource source, bool resetItemOffsetOnSourceChange, ScrollProxyOffsetData offsetData = null)
            where TSource : INotifyCollectionChanged, IReadOnlyList<T>
        {
            return new ScrollProxyList<T>(source, source, resetItemOffsetOnSourceChange, offsetData);
        }
        
        /// <summary>
        /// Repeated calls return early on the disposed flag, so the event handler is only removed
        /// once.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            source.CollectionChanged -= OnSourceChanged;
            source = null;
            sourceCollection = Array.Empty<T>();
            Clear();
            itemOffset = 0;
            itemOffsetBeforeReset = 0;
            visibleItemsCount = 0;
            disposed = true;
        }
        
        public int ItemOffset
        {
            get => itemOffset;
            set
            {
                if (itemOffset == value)
                {
                    return; 
                }

                itemOffset = value;
                // An offset set here cancels any pending restore of the offset saved at the last
                // Reset, so later source changes keep this value. No range check is made: an
                // offset at or past the source count just yields default slots.
                sourceCollectionReset = false;
                if (offsetData != null)
                {
                    offsetData.Offset = value;
                }
                UpdateValues();
            }
        }
        
        public int SourceItemsCount => sourceCollection.Count;
        
        /// <summary>
        /// The list starts with zero slots, so nothing is shown until this is first called. Each
        /// call with a new count rebuilds the slots as defaults and refills them from the current
        /// offset.
        /// </summary>
        public void SetVisibleItemsCount(int count)
        {
            if (visibleItemsCount == count)
            {
                return;
            }
            visibleItemsCount = count;
            Clear();
            AddRange(Enumerable.Repeat(default(T), visibleItemsCount));
            UpdateValues();
        }
        
        #endregion
        
        #region Event Handlers and Related Methods
        
        private void UpdateValues()
        {
            // Walks the window and the source in step. With offset 3, two visible slots and a
            // four-item source, slot 0 gets item 3 and slot 1 gets default.
            for (int i = 0, sourceIndex = itemOffset; i < visibleItemsCount; i++, sourceIndex++)
            {
                this[i] = sourceIndex < sourceCollection.Count ?
                    sourceCollection[sourceIndex] :
                    default;
            }
            OnProxyListUpdated();
        }
        
        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // An empty source clears the restore flag, but a Reset in this same event sets it
            // again just below, so the saved offset survives a clear.
            if (sourceCollection.Count == 0)
            {
                sourceCollectionReset = false;
            }

            if (!resetItemOffsetOnSourceChange && e.Action == NotifyCollectionChangedAction.Reset)
            {
                itemOffsetBeforeReset = itemOffset;
                sourceCollectionReset = true;
            }

            // Worked case: the offset is 10 and a Reset empties the source, so the offset becomes
            // 0 and 10 is saved. When five items then arrive, 10 is restored and clamped to 4, the
            // last index, which leaves only the last item at the top of the window.
            if (resetItemOffsetOnSourceChange || sourceCollection.Count == 0)
            {
                itemOffset = 0;
            }
            else
            {
                if (sourceCollectionReset)
                {
                    itemOffset = itemOffsetBeforeReset;
                }

                if (itemOffset >= sourceCollection.Count)
                {
                    itemOffset = sourceCollection.Count - 1;
                }
            }
            
            UpdateValues();
        }
        
        public event EventHandler ProxyListUpdated;

        private void OnProxyListUpdated()
        {
            ProxyListUpdated?.Invoke(this, EventArgs.Empty);
        }
        
        #endregion
        
        #region Private Constructors
        
        /// <summary>
        /// offsetData is read only here, for the initial offset. UpdateValues fills nothing yet
        /// because no slots exist.
        /// </summary>
        private ScrollProxyList(INotifyCollectionChanged source, IReadOnlyList<T> sourceCollection, bool resetItemOffsetOnSourceChange,
            ScrollProxyOffsetData offsetData)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));
            this.resetItemOffsetOnSourceChange = resetItemOffsetOnSourceChange;
            this.sourceCollection = sourceCollection;
            this.offsetData = offsetData;
            if (this.offsetData != null)
            {
                itemOffset = this.offsetData.Offset;
            }
            this.source.CollectionChanged += OnSourceChanged;
            UpdateValues();
        }
        
        #endregion
        
        #region Private Fields
        
        private int visibleItemsCount;
        private int itemOffset;
        private int itemOffsetBeforeReset;
        /// <summary>
        /// When set, each later source change restores itemOffsetBeforeReset until ItemOffset is
        /// assigned or the source is seen empty.
        /// </summary>
        private bool sourceCollectionReset;
        private INotifyCollectionChanged source;
        private readonly bool resetItemOffsetOnSourceChange;
        private readonly ScrollProxyOffsetData offsetData;
        private IReadOnlyList<T> sourceCollection;
        private bool disposed;
        
        #endregion
    }
}
