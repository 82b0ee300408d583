/*
 * Shows a scrollable list of messages. ResetView returns the list to its first entry, and the two
 * static comparers order messages by receive time or by sender for sorting over untyped objects.
 */
namespace IxteMex.Views
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using Brarovo.CashServer.Services;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Localization;

    /// <summary>
    /// Окно сообщений
    /// </summary>
    public sealed partial class MessagesView : View
    {
        /// <summary>
        /// Окно сообщений
        /// </summary>
        public MessagesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns this same instance so the caller can hand the view on right after resetting the
        /// scroll.
        /// </summary>
        public View ResetView()
        {
            lstMessages.ScrollToTop();
            return this;
        }

        /// <summary>
        /// Casts both arguments to IMessage, so any other type throws InvalidCastException. An
        /// earlier ReceiveTime gives a negative result.
        /// </summary>
        public static int CompareMessagesByReceiveTime(Object obj1, Object obj2)
        {
            IMessage m1 = (IMessage) obj1;
            IMessage m2 = (IMessage) obj2;
            return Comparer<DateTime>.Default.Compare(m1.ReceiveTime, m2.ReceiveTime);
        }

        /// <summary>
        /// Uses the default string comparer, under which a null Sender sorts before any non-null
        /// one.
        /// </summary>
        public static int CompareMessagesBySender(Object obj1, Object obj2)
        {
            IMessage m1 = (IMessage) obj1;
            IMessage m2 = (IMessage) obj2;
            return Comparer<String>.Default.Compare(m1.Sender, m2.Sender);
        }
    }
}
