/*
 * Turns kitchen item change events into sounds and on-screen notifications. Status changes and
 * queued items trigger a notification beep, and cancelled items that were not yet
 * cooking-completed trigger a cancellation sound. On status changes, notifications for added
 * modifiers, deletions and comment edits are queued and then shown one by one. SoundManager keeps
 * the two sounds from overlapping by holding one back until the other ends, and SoundPlayer plays
 * a configured sound file through a WPF MediaPlayer, using a system sound when the file is missing
 * or fails.
 */
namespace IxteMex.Controllers.Kitchen
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Media;
  using System.Windows.Media;

  using Brarovo.CashServer.Services;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
  using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
  using IxteMex.Controllers.Core;
  using Brarovo.Framework.Common;

  internal sealed class KitchenBeepNotificationController : Controller
  {
    #region Fields

    /// <summary>
    /// Shared by every handler call, so beeps requested by separate change events are still
    /// coordinated against each other.
    /// </summary>
    private readonly SoundManager soundManager;

    /// <summary>
    /// Guards against a nested drain: if a change arrives while the loop in ShowUpdatedItemWindow
    /// is still running, its items are only enqueued and the running loop shows them.
    /// </summary>
    private bool isUpdatedItemWindowVisible;

    /// <summary>
    /// Holds notifications built by the handler until ShowUpdatedItemWindow drains them in
    /// first-in, first-out order.
    /// </summary>
    private readonly Queue<IKitchenItemNotificationModel> updatedItemsToShow = new Queue<IKitchenItemNotificationModel>();

    #endregion

    #region Constructors

    public KitchenBeepNotificationController(IAllKitchenProductsModel allKitchenProductsModel)
    {
      if (allKitchenProductsModel == null)
        throw new ArgumentNullException("allKitchenProductsModel");

      // Each player uses its system sound whenever the configured file does not exist, cannot form
      // a Uri or fails to play.
      var notificationSoundPlayer = new SoundPlayer(Services.Config.KitchenSettings.KitchenNotificationBeepSoundFileName, SystemSounds.Exclamation);
      var cancellationSoundPlayer = new SoundPlayer(Services.Config.KitchenSettings.KitchenCanceledBeepSoundFileName, SystemSounds.Hand);
      soundManager = new SoundManager(notificationSoundPlayer, cancellationSoundPlayer);
      // Both players are released with the controller, which closes their MediaPlayer instances.
      AddDisposable(cancellationSoundPlayer);
      AddDisposable(notificationSoundPlayer);

      // Disposing the subscription with the controller stops further handler calls.
      AddDisposable(
        allKitchenProductsModel.NotificationProductsChanged.Subscribe(OnNotificationProductsChanged));
    }

    #endregion

    #region Service Methods

    private void OnNotificationProductsChanged(KitchenOrderItemsChangesInfo kitchenOrderItemsChangesInfo)
    {
      if (kitchenOrderItemsChangesInfo.Reason == KitchenOrderItemsChangeReason.StatusChanged)
      {
        // Queued or Cooking1 items entering a cooking status beep here; the block further down can
        // beep again for the same change when items are Queued, and the second request is ignored
        // while the first is still playing.
        if (kitchenOrderItemsChangesInfo.AddedToCookingStatusIndependentItems.Any(kv => kv.First.In(KitchenProductCookingStatus.Queued, KitchenProductCookingStatus.Cooking1)))
          soundManager.PlayNotification();
      }

      // Cancellations of items already CookingCompleted stay silent; the cancellation sound is requested
      // regardless of Reason.
      if (kitchenOrderItemsChangesInfo.CancelledItems.Any(kv => kv.First.NotIn(KitchenProductCookingStatus.CookingCompleted)))
        soundManager.PlayCancellation();
      // For order changes only independent items entering Queued beep; dependent items are not
      // checked here.
      if (kitchenOrderItemsChangesInfo.Reason == KitchenOrderItemsChangeReason.OrderChanged)
      {
        if (kitchenOrderItemsChangesInfo.AddedToCookingStatusIndependentItems.Any(kv => kv.First == KitchenProductCookingStatus.Queued))
          soundManager.PlayNotification();
      }

      if (kitchenOrderItemsChangesInfo.Reason == KitchenOrderItemsChangeReason.StatusChanged)
      {
        if (kitchenOrderItemsChangesInfo.AddedToCookingStatusIndependentItems.Any(kv => kv.First == KitchenProductCookingStatus.Queued) ||
          kitchenOrderItemsChangesInfo.AddedToCookingStatusDependentItems.Any(kv => kv.First == KitchenProductCookingStatus.Queued))
          soundManager.PlayNotification();

        // The modifier notifications leave out any modifier that is also cancelled in the same
        // change; for example a modifier added and cancelled together gets no "added"
        // notification.
        if (kitchenOrderItemsChangesInfo.AddedIndependentItems.Concat(kitchenOrderItemsChangesInfo.AddedDependentItems).OfType<IKitchenOrderItemModifierModel>().Any())
        {
          kitchenOrderItemsChangesInfo.AddedIndependentItems.Concat(kitchenOrderItemsChangesInfo.AddedDependentItems)
            .Except(kitchenOrderItemsChangesInfo.CancelledItems.Select(c => c.Second))
            .OfType<IKitchenOrderItemModifierModel>()
            .ForEach(modifier => updatedItemsToShow.Enqueue(ModelFactory.GetAddedKitchenModifierNotification(modifier)));
        }

        (from cancelInfo in kitchenOrderItemsChangesInfo.CancelledItems.Select(kv => new Pair<KitchenProductCookingStatus, object>(kv.First, kv.Second))
           .Concat(kitchenOrderItemsChangesInfo.UpdatedComments.Where(c => c.Second.Deleted).Select(kv => new Pair<KitchenProductCookingStatus, object>(kv.First, kv.Second)))
         where cancelInfo.First != KitchenProductCookingStatus.CookingCompleted
         group cancelInfo by GetOwner(cancelInfo.Second))
          .SelectMany(group => GetDeletedKitchenItemNotifications(group.Key, group.ToList()))
          .ForEach(updatedItemsToShow.Enqueue);
        (from cancelInfo in kitchenOrderItemsChangesInfo.UpdatedComments.Where(c => !c.Second.Deleted).Select(kv => new Pair<KitchenProductCookingStatus, object>(kv.First, kv.Second))
         where cancelInfo.First != KitchenProductCookingStatus.CookingCompleted
         group cancelInfo by GetOwner(cancelInfo.Second))
          .SelectMany(group => GetUpdatedKitchenCommentNotifications(group.Key, group.ToList()))
          .ForEach(updatedItemsToShow.Enqueue);

        // The queries above group cancelled items and deleted comments by owning product, skipping
        // entries whose status was CookingCompleted, and group the remaining comment edits the
        // same way. The queue is drained only after all three groups are enqueued, so added
        // modifiers show first, then deletions, then comment edits.
        ShowUpdatedItemWindow();
      }
    }

    /// <summary>
    /// Compound and product models are their own owner, while modifiers and comments resolve to
    /// their Owner. Any other object reaches the final cast and throws InvalidCastException.
    /// </summary>
    private static IKitchenOrderItemCookingModel GetOwner(object orderItem)
    {
      var kitchenOrderItemCompoundModel = orderItem as IKitchenOrderItemCompoundModel;
      if (kitchenOrderItemCompoundModel != null)
        return kitchenOrderItemCompoundModel;

      var kitchenOrderItemProductModel = orderItem as IKitchenOrderItemProductModel;
      if (kitchenOrderItemProductModel != null)
        return kitchenOrderItemProductModel;

      var kitchenOrderItemModifierModel = orderItem as IKitchenOrderItemModifierModel;
      if (kitchenOrderItemModifierModel != null)
        return kitchenOrderItemModifierModel.Owner;

      return ((IKitchenOrderItemProductCommentModel)orderItem).Owner;
    }

    /// <summary>
    /// When the owning product is itself deleted and listed, its modifiers and comment are folded
    /// into one product notification. Otherwise each modifier or comment gets its own notification.
    /// </summary>
    private static IEnumerable<IKitchenItemNotificationModel> GetDeletedKitchenItemNotifications(
      IKitchenOrderItemCookingModel product,
      ICollection<Pair<KitchenProductCookingStatus, object>> deletedItems)
    {
      if (product.Deleted && deletedItems.Any(kv => kv.Second == product))
      {
        // The product must appear exactly once: Single throws on zero or several matches, and
        // SingleOrDefault throws if the group holds two comments.
        var cookingStatus = deletedItems.Single(kv => kv.Second == product).First;
        var modifiers = deletedItems.Select(kv => kv.Second).OfType<IKitchenOrderItemModifierModel>();
        var comment = deletedItems.Select(kv => kv.Second).OfType<IKitchenOrderItemProductCommentModel>().SingleOrDefault();

        yield return ModelFactory.GetDeletedKitchenProductNotification(product, modifiers, comment, cookingStatus);
      }
      else
      {
        foreach (var cookingInfo in deletedItems)
        {
          yield return cookingInfo.Second is IKitchenOrderItemModifierModel
            ? ModelFactory.GetDeletedKitchenModifierNotification((IKitchenOrderItemModifierModel)cookingInfo.Second, cookingInfo.First)
            : ModelFactory.GetDeletedKitchenCommentNotification((IKitchenOrderItemProductCommentModel)cookingInfo.Second, cookingInfo.First);
        }
      }
    }

    /// <summary>
    /// Comment edits are dropped entirely when their owning product is deleted, and entries that
    /// are not comments are skipped.
    /// </summary>
    private static IEnumerable<IKitchenItemNotificationModel> GetUpdatedKitchenCommentNotifications(
      IKitchenOrderItemCookingModel product,
      ICollection<Pair<KitchenProductCookingStatus, object>> updatedComments)
    {
      if (!product.Deleted)
      {
        foreach (var cookingInfo in updatedComments)
        {
          if (cookingInfo.Second is IKitchenOrderItemProductCommentModel)
          {
            yield return ModelFactory.GetUpdatedKitchenCommentNotification((IKitchenOrderItemProductCommentModel)cookingInfo.Second, cookingInfo.First);
          }
        }
      }
    }

    private void ShowUpdatedItemWindow()
    {
      if (isUpdatedItemWindowVisible)
        return;

      isUpdatedItemWindowVisible = true;
      // The loop re-checks Count, so items enqueued while a notification is being shown are also
      // shown before the flag is cleared.
      while (updatedItemsToShow.Count > 0)
      {
        ViewManager.ShowUpdatedKitchenItemNotification(updatedItemsToShow.Dequeue());
      }
      isUpdatedItemWindowVisible = false;
    }

    #endregion

    #region Nested Classes

    /// <summary>
    /// Whichever sound is playing, a request for the other one is deferred through a flag and
    /// played from the playing sound's end handler. Repeated requests collapse into one deferred
    /// play.
    /// </summary>
    private sealed class SoundManager
    {
      private readonly SoundPlayer notificationPlayer;
      private readonly SoundPlayer cancellationPlayer;

      /// <summary>
      /// Set when a notification is requested during a cancellation; it is consumed by
      /// CancellationPlayerStopped.
      /// </summary>
      private bool playNotificationAfterCancellation;
      private bool playCancellationAfterNotification;

      public SoundManager(SoundPlayer firstSound, SoundPlayer secondSound)
      {
        notificationPlayer = firstSound;
        cancellationPlayer = secondSound;
        // PlayEvent fires when a file sound ends or fails mid-play, which is when a deferred sound
        // gets its turn.
        notificationPlayer.PlayEvent += NotificationPlayerStopped;
        cancellationPlayer.PlayEvent += CancellationPlayerStopped;
      }

      public void PlayNotification()
      {
        // MediaPlaying is false while a fallback system sound plays, so such sounds never cause a
        // deferral.
        if (cancellationPlayer.MediaPlaying)
        {
          playNotificationAfterCancellation = true;
          return;
        }

        notificationPlayer.Play();
      }

      public void PlayCancellation()
      {
        if (notificationPlayer.MediaPlaying)
        {
          playCancellationAfterNotification = true;
          return;
        }

        cancellationPlayer.Play();
      }

      /// <summary>
      /// Plays the deferred notification once and clears the flag, so a later cancellation does not
      /// replay it.
      /// </summary>
      private void CancellationPlayerStopped()
      {
        if (playNotificationAfterCancellation)
        {
          notificationPlayer.Play();
          playNotificationAfterCancellation = false;
        }
      }

      /// <summary>
      /// Plays the deferred cancellation once and clears the flag.
      /// </summary>
      private void NotificationPlayerStopped()
      {
        if (playCancellationAfterNotification)
        {
          cancellationPlayer.Play();
          playCancellationAfterNotification = false;
        }
      }
    }

    /// <summary>
    /// Plays one sound file, or a system sound, and reports via PlayEvent when file playback stops.
    /// </summary>
    private sealed class SoundPlayer : IDisposable
    {
      private readonly MediaPlayer mediaPlayer;
      private readonly SystemSound fallbackSound;

      /// <summary>
      /// Volatile so reads in Play and MediaPlaying see the latest value written by the media event
      /// handlers.
      /// </summary>
      private volatile bool mediaPlaying;

      /// <summary>
      /// Never cleared after a failure, so every later Play uses the fallback sound.
      /// </summary>
      private volatile bool mediaFailed;

      private bool disposed;

      public SoundPlayer(string fileName, SystemSound fallbackSound)
      {
        if (fallbackSound == null)
        {
          throw new ArgumentNullException(nameof(fallbackSound));
        }

        this.fallbackSound = fallbackSound;

        // Returning here leaves mediaPlayer null, which makes Play use the fallback sound.
        if (!File.Exists(fileName))
        {
          return;
        }

        Uri res;
        if (!Uri.TryCreate(fileName, UriKind.RelativeOrAbsolute, out res))
        {
          return;
        }

        mediaPlayer = new MediaPlayer();
        mediaPlayer.MediaEnded += MediaPlayerMediaEnded;
        mediaPlayer.MediaFailed += MediaPlayerMediaFailed;
        // Open loads asynchronously, and a load failure arrives later through MediaFailed.
        mediaPlayer.Open(res);
      }

      public event Action PlayEvent;

      public bool MediaPlaying => mediaPlaying;

      /// <summary>
      /// Repeated calls do nothing, and a player with no MediaPlayer is only marked disposed.
      /// </summary>
      public void Dispose()
      {
        if (disposed)
          return;
        if (mediaPlayer != null)
        {
          mediaPlayer.MediaEnded -= MediaPlayerMediaEnded;
          mediaPlayer.MediaFailed -= MediaPlayerMediaFailed;
          mediaPlayer.Close();
        }

        disposed = true;
      }

      public void Play()
      {
        if (disposed)
          throw new ObjectDisposedException(nameof(SoundPlayer));

        if (mediaPlayer == null || mediaFailed)
        {
          fallbackSound.Play();
          return;
        }

        // A request while the file is already playing is ignored instead of restarting it.
        if (mediaPlaying)
        {
          return;
        }

        // The flag is set before Play so an end event raised soon after resets it. Either caught
        // exception clears the flag and plays the fallback sound instead.
        try
        {
          mediaPlayer.Position = TimeSpan.Zero;
          mediaPlaying = true;
          mediaPlayer.Play();
        }
        catch (InvalidOperationException)
        {
          mediaPlaying = false;
          fallbackSound.Play();
        }
        catch (FileNotFoundException)
        {
          mediaPlaying = false;
          fallbackSound.Play();
        }
      }

      /// <summary>
      /// The flag is cleared before PlayEvent so handlers see this player as idle.
      /// </summary>
      private void MediaPlayerMediaEnded(object sender, EventArgs e)
      {
        mediaPlaying = false;
        PlayEvent?.Invoke();
      }

      /// <summary>
      /// A failure while idle, such as during Open, only marks the file as failed. A failure during
      /// playback plays the fallback and raises PlayEvent so any deferred sound still plays.
      /// </summary>
      private void MediaPlayerMediaFailed(object sender, ExceptionEventArgs e)
      {
        mediaFailed = true;
        if (!mediaPlaying)
          return;

        mediaPlaying = false;
        fallbackSound.Play();
        PlayEvent?.Invoke();
      }
    }

    #endregion
  }
}
