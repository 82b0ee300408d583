/*
 * Keeps a local, disk-backed cache of the images that server entities reference (restaurant
 * section schemas, product groups, products, product trees) and downloads missing ones one at a
 * time. Init first deletes files that no entity references. It then loads the remaining files into
 * an in-memory byte cache, subscribes to entity changes and queues every referenced id that is not
 * already known. A small state machine guarded by syncObj (Paused, Downloading,
 * WaitingForConnection) keeps at most one download in flight. A success moves on to the next
 * queued id, while a missing connection or a failed request waits for a Connected status before
 * trying again. Each downloaded image is decoded or resized, checked by its header bytes, then
 * cached, written to disk and announced on Changes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Configs.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Desktop;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Services
{
    internal sealed class SavedImagesService : ServiceBase, ISavedImagesService
    {
        /// <summary>
        /// Paused means no request is running and one may start, Downloading means one request is
        /// outstanding, and WaitingForConnection means a one-shot subscription to the connection
        /// state is pending; CheckState throws on any transition from an unexpected state.
        /// </summary>
        private enum DownloadState
        {
            Paused,
            Downloading,
            WaitingForConnection,
        }

        /// <summary>
        /// Images are stored as one file per id in an Images subfolder of the entities storage
        /// path.
        /// </summary>
        private static readonly string StorageDirectory =
            Path.Combine(IxteMex.Common.Core.HomePathHelper.EntitiesStoragePath, "Images");

        /// <summary>
        /// Target size handed to the resizer when one is injected; without a resizer images are
        /// stored at their downloaded size.
        /// </summary>
        private static readonly (int Size1, int? Size2) ImageCompressionSize = (480, 480);

        private IEntitiesManager entitiesManager;
        private IRmsConnectionService rmsConnectionService;
        private IServiceClientFactory serviceClientFactory;
        private IImageResizer imageResizer;
        private IMainThreadDispatcher mainThreadDispatcher;

        /// <summary>
        /// Ids found on disk at Init or already downloaded, which are never queued again; it is
        /// assigned in Init and so is null before Init runs.
        /// </summary>
        private HashSet<Guid> knownImageIds;
        /// <summary>
        /// Ids still to download; being a set, an id referenced by several entities is queued once.
        /// Like state and knownImageIds, it is only touched under syncObj.
        /// </summary>
        private readonly HashSet<Guid> downloadQueue;
        private DownloadState state;
        /// <summary>
        /// The TryGet methods read this without taking syncObj, hence the concurrent dictionary;
        /// entries are only added, never replaced or removed.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, byte[]> bitmapCache;
        private readonly Subject<Guid> changes;

        private readonly object syncObj;
        /// <summary>
        /// Becomes non-null in Init; both Init and Dispose use it to tell whether initialization
        /// has happened.
        /// </summary>
        private IDisposable subscriptions;
        private bool disposed;

        public SavedImagesService(
            IEntitiesManager entitiesManager,
            IRmsConnectionService rmsConnectionService,
            IServiceClientFactory serviceClientFactory,
            IImageResizer imageResizer,
            IMainThreadDispatcher mainThreadDispatcher,
            IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.entitiesManager = entitiesManager;
            this.rmsConnectionService = rmsConnectionService;
            this.serviceClientFactory = serviceClientFactory;
            this.imageResizer = imageResizer;
            this.mainThreadDispatcher = mainThreadDispatcher;

            downloadQueue = new HashSet<Guid>(GuidComparer.Default);
            bitmapCache = new ConcurrentDictionary<Guid, byte[]>(GuidComparer.Default);
            changes = new Subject<Guid>();

            syncObj = new object();
        }

        public void Init()
        {
            lock (syncObj)
            {
                if (subscriptions != null)
                {
                    throw new InvalidOperationException("Service has already been initialized.");
                }

                // Pruning runs before the disk is read below, so only files still referenced end
                // up in bitmapCache and knownImageIds.
                DeleteUnreferencedImages();

                // Each section schema change yields the image ids of its image objects, and each
                // product tree change with an image yields a one-element sequence; both streams
                // feed EnqueueImageIds.
                var restaurantSections = entitiesManager.ServerEntities
                    .GetObserverableFor<IRestaurantSectionSchema>()
                    .Select(e => e.Entity.Objects.OfType<IRestaurantSectionImage>()
                        .Select(sectionImage => sectionImage.ImageId));

                var productTrees = entitiesManager.ServerEntities
                    .GetObserverableFor<IProductTreeEntity>()
                    .Where(e => e.Entity.ImageId.HasValue)
                    .Select(e => e.Entity.ImageId.GetValueOrDefault().AsSequence());

                subscriptions = restaurantSections
                    .Merge(productTrees)
                    .Subscribe(EnqueueImageIds);

                // Files already on disk count as known, so their ids are not downloaded again.
                var allCachedImages = GetAllImages();
                Log.DebugFormat("Loaded {0} images", allCachedImages.Count);
                knownImageIds = allCachedImages.Select(image => image.Id).ToHashSetImplicit(GuidComparer.Default);

                foreach (var cachedImage in allCachedImages)
                {
                    bitmapCache.TryAdd(cachedImage.Id, cachedImage.Image);
                }

                // Picks up ids referenced before the subscriptions existed; ids that are already
                // known are filtered out inside EnqueueImageIds.
                EnqueueImageIds(CollectImageReferences());
            }
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                // Dispose before Init does nothing, and a second call returns at the disposed
                // check.
                if (subscriptions == null)
                {
                    return;
                }

                if (disposed)
                {
                    return;
                }

                subscriptions.Dispose();
                // Completing the subject lets Changes subscribers see the end of the stream; after
                // this every callback that takes syncObj returns early on disposed.
                changes.OnCompleted();
                changes.Dispose();
                disposed = true;
            }
        }

        /// <summary>
        /// Adds unknown ids to the queue and starts the chain only from Paused. If a download is
        /// running or waiting for a connection, that chain reaches the new ids itself, because it
        /// keeps going while the queue is non-empty. Init calls this while already holding syncObj,
        /// which works because the lock is re-entrant.
        /// </summary>
        private void EnqueueImageIds(IEnumerable<Guid> imageIds)
        {
            if (imageIds == null)
            {
                throw new ArgumentNullException(nameof(imageIds));
            }

            lock (syncObj)
            {
                if (disposed)
                {
                    return;
                }

                foreach (var imageId in imageIds.Where(imageId => !knownImageIds.Contains(imageId)))
                {
                    downloadQueue.Add(imageId);
                }

                if (downloadQueue.Any() && state == DownloadState.Paused)
                {
                    DownloadNextImage();
                }
            }
        }

        /// <summary>
        /// Callers must hold syncObj with state Paused. The chosen id stays in the queue until its
        /// download succeeds, so a failure leaves it there to be retried.
        /// </summary>
        private void DownloadNextImage()
        {
            CheckState(DownloadState.Paused);
            // The state is set before the connection check because SubscribeForConnection requires
            // Downloading.
            state = DownloadState.Downloading;

            if (rmsConnectionService.ConnectionStatus != ConnectionStatus.Connected)
            {
                // can't download now - waiting until we get connected
                SubscribeForConnection();
                return;
            }

            // Takes whichever id the set enumerates first; no order is kept between queued ids.
            var imageId = downloadQueue.First();
            Log.DebugFormat($"Start task to download image - Id:'{imageId}'");
            // The id travels as asyncState so the continuations can recover it from the task.
            var downloadImageTask = serviceClientFactory.ImageService.TryLoadImageByIdRevisionCheckSum(
                    imageID: imageId, revision: -1, checkSum: null,
                    asyncState: imageId);

            // This continuation runs only when the task completes normally; faults reach
            // ProcessDownloadError through the HandleExceptions callback below.
            downloadImageTask.ContinueWith(
                task => ProcessDownloadedImage((Guid)task.AsyncState, task.Result),
                TaskContinuationOptions.OnlyOnRanToCompletion)
                .RethrowExceptionToMainThread(mainThreadDispatcher);

            downloadImageTask.HandleExceptions((e, asyncState) =>
                ProcessDownloadError((Guid)asyncState, e));
        }

        /// <summary>
        /// Runs on the continuation thread. The id is marked known and dequeued before saving, and
        /// the next download starts while the lock is still held, so saving overlaps with the next
        /// request.
        /// </summary>
        private void ProcessDownloadedImage(Guid imageId, string imageString)
        {
            lock (syncObj)
            {
                if (disposed)
                {
                    return;
                }

                CheckState(DownloadState.Downloading);

                knownImageIds.Add(imageId);
                downloadQueue.Remove(imageId);
                state = DownloadState.Paused;

                if (downloadQueue.Any())
                {
                    DownloadNextImage();
                }
            }

            // Runs outside the lock, since SaveImage takes syncObj itself only after decoding. An
            // image rejected there stays marked known and is not queued again during this
            // instance's lifetime.
            SaveImage(imageId, imageString);
        }

        private void ProcessDownloadError(Guid imageId, AggregateException aggregateException)
        {
            if (aggregateException == null)
            {
                throw new ArgumentNullException(nameof(aggregateException));
            }

            lock (syncObj)
            {
                if (disposed)
                {
                    return;
                }

                CheckState(DownloadState.Downloading);

                var innerException = RemoteServiceBase.GetSingleInnerExceptionOrThrow(aggregateException, Log);

                // A BrarovoException, or an exception wrapping a WebException, is logged as a
                // warning with only its message; anything else is logged as an error with the
                // whole exception.
                switch (innerException)
                {
                    case BrarovoException brarovoException:
                        Log.WarnFormat("Couldn't download image “{0}” from server: {1}", imageId,
                            brarovoException.Message);
                        break;

                    case Exception _ when innerException.InnerException is WebException:
                        Log.WarnFormat("Couldn't download image “{0}” from server: {1}.", imageId,
                            innerException.InnerException.Message);
                        break;

                    default:
                        Log.ErrorFormat("Couldn't download image “{0}” from server: {1}.", imageId, innerException);
                        break;
                }

                // The failed id stays queued, and downloading resumes once
                // rmsConnectionService.CurrentState emits a Connected status, even when the
                // failure happened while connected.
                SubscribeForConnection();
            }
        }

        /// <summary>
        /// Moves from Downloading to WaitingForConnection and takes a single Connected
        /// notification, after which Take(1) ends the subscription. The handler moves back to
        /// Paused because DownloadNextImage requires Paused.
        /// </summary>
        private void SubscribeForConnection()
        {
            CheckState(DownloadState.Downloading);
            state = DownloadState.WaitingForConnection;

            rmsConnectionService.CurrentState
                .Where(x => x.Item1 == ConnectionStatus.Connected)
                .Take(1)
                .Subscribe(_ =>
                {
                    lock (syncObj)
                    {
                        if (disposed)
                        {
                            return;
                        }

                        CheckState(DownloadState.WaitingForConnection);
                        state = DownloadState.Paused;

                        DownloadNextImage();
                    }
                });
        }

        private void CheckState(DownloadState expectedState)
        {
            if (state != expectedState)
            {
                throw new InvalidOperationException($"Expected: {expectedState}, Actual: {state}");
            }
        }

        /// <summary>
        /// Стрим идентификаторов добавленных картинок
        /// </summary>
        public IObservable<Guid> Changes => changes.ObserveOn(System.Reactive.Concurrency.TaskPoolScheduler.Default);

        /// <summary>
        /// Вернет байты картинки или null
        /// </summary>
        public byte[] TryGetImage(Guid imageId)
        {
            // Reads the cache without locking, so an id that is not downloaded yet, or whose image
            // was rejected, gives null.
            return bitmapCache.GetOrDefault(imageId);
        }

        public IReadOnlyList<byte> TryGetImageSource(Guid imageId)
        {
            // Returns the same cached array as TryGetImage, typed as a read-only list.
            return bitmapCache.GetOrDefault(imageId);
        }

        /// <summary>
        /// Вернет сокращенную до 480x480 последовательность байтов base64 или null
        /// </summary>
        public string TryGetImageAsBase64(Guid imageId)
        {
            // The base64 text is built from the cached bytes, which were already resized when
            // saved if a resizer was injected.
            var imageBytes = bitmapCache.GetOrDefault(imageId);

            return imageBytes == null
                ? null
                : Convert.ToBase64String(imageBytes);
        }

        /// <summary>
        /// Последовательность байтов (base64) изображения, сокращенная до 480x480
        /// </summary>
        private void SaveImage(Guid imageId, string imageString)
        {
            // A null or empty payload is logged and dropped, so nothing is cached, written or
            // announced for this id.
            if (imageString.IsNullOrEmpty())
            {
                Log.ErrorFormat("Downloaded image “{0}” is null or empty", imageId);
                return;
            }

            try
            {
                // With a resizer, the base64 text is decoded and scaled to ImageCompressionSize
                // with transparency kept; without one it is only decoded. Malformed base64 or a
                // resizer failure ends in the catch below and is logged.
                var imageBinary = imageResizer == null
                    ? Convert.FromBase64String(imageString)
                    : imageResizer.ResizeBitmapFromBase64ToByteArray(
                        imageString,
                        string.Empty,
                        preserveTransparency: true,
                        ImageCompressionSize,
                        isHighQuality: false
                    );

                lock (syncObj)
                {
                    // The header check runs on the final bytes; a rejected image is dropped
                    // without a log entry.
                    if (disposed || !IsValidImage(imageBinary))
                    {
                        return;
                    }

                    // TryAdd keeps an entry that is already cached for this id.
                    bitmapCache.TryAdd(imageId, imageBinary);

                    // SaveImageToDisk runs under syncObj, so disk writes never overlap each other.
                    SaveImageToDisk(new ImageFile(imageId, imageBinary));

                    Log.InfoFormat(
                        "Downloaded and saved image “{0}”, size = {1} bytes, source base64 length = {2}.",
                        imageId,
                        imageBinary.Length,
                        imageString.Length
                    );

                    // Because of ObserveOn, Changes subscribers receive this on the task pool, not
                    // on the thread holding syncObj.
                    changes.OnNext(imageId);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("Exception while saving image {0}: {1}", imageId, ex);
            }
        }

        /// <summary>
        /// Возвращает идентификаторы картинок схем залов, продуктов и групп продуктов
        /// </summary>
        private IEnumerable<Guid> CollectImageReferences()
        {
            // Joins the image ids of section schema image objects with the non-null image ids of
            // product groups and products, skipping deleted entities. The result is lazy and may
            // contain duplicates; callers put it into sets or filter it.
            return entitiesManager.ServerEntities.GetAllNotDeleted<IRestaurantSectionSchema>()
                .SelectMany(sectionSchema => sectionSchema.Objects)
                .OfType<IRestaurantSectionImage>()
                .Select(sectionImage => sectionImage.ImageId)
                .Concat(entitiesManager.ServerEntities.GetAllNotDeleted<IProductGroup>()
                    .Select(i => i.ImageId)
                    .Concat(entitiesManager.ServerEntities.GetAllNotDeleted<IProduct>()
                        .Select(i => i.ImageId))
                    .Where(i => i.HasValue)
                    .Select(i => i.Value));
        }

        private void DeleteUnreferencedImages()
        {
            // Materialised into a set so duplicate references collapse and each file-name lookup
            // below is a hash lookup.
            var referencedImageIds = CollectImageReferences().ToHashSetImplicit(GuidComparer.Default);
            DeleteImagesExcept(referencedImageIds);
        }

        private IReadOnlyCollection<ImageFile> GetAllImages()
        {
            // A missing folder means nothing has been saved yet.
            if (!Directory.Exists(StorageDirectory))
            {
                return Array.Empty<ImageFile>();
            }

            var files = Directory.GetFiles(StorageDirectory);
            var images = new List<ImageFile>();

            foreach (var file in files)
            {
                try
                {
                    // Only files named by a Guid are read; any other file is ignored.
                    if (!Guid.TryParse(Path.GetFileName(file), out var fileName))
                    {
                        continue;
                    }

                    var fileBytes = File.ReadAllBytes(file);
                    // Files that fail the header check are skipped but left on disk.
                    if (!IsValidImage(fileBytes))
                    {
                        continue;
                    }

                    images.Add(new ImageFile(fileName, fileBytes));
                }
                catch (Exception e)
                {
                    // A file that cannot be read is logged and skipped, so one bad file does not
                    // stop the rest from loading.
                    Log.Warn("Unable to get image file " + file + ": " + e.Message);
                }
            }

            return images;
        }

        private void DeleteImagesExcept(IReadOnlyCollection<Guid> referencedImageIds)
        {
            if (!Directory.Exists(StorageDirectory))
            {
                return;
            }

            var files = Directory.GetFiles(StorageDirectory);

            foreach (var file in files)
            {
                try
                {
                    // Files not named by a Guid are never deleted.
                    if (!Guid.TryParse(Path.GetFileName(file), out var fileName))
                    {
                        continue;
                    }

                    if (!referencedImageIds.Contains(fileName))
                    {
                        File.Delete(file);
                    }
                }
                catch (Exception e)
                {
                    // A failed delete is logged and the loop goes on with the next file.
                    Log.Warn("Unable to delete image file " + file + ": " + e.Message);
                }
            }
        }

        private void SaveImageToDisk(ImageFile image)
        {
            // Directory creation sits outside the try, so a failure there propagates to the catch
            // in SaveImage; a failed write is only logged, and the image stays in bitmapCache.
            if (!Directory.Exists(StorageDirectory))
            {
                Directory.CreateDirectory(StorageDirectory);
            }

            // The name is the Guid's default string form, which Guid.TryParse in GetAllImages and
            // DeleteImagesExcept reads back.
            var path = Path.Combine(StorageDirectory, image.Id.ToString());

            try
            {
                File.WriteAllBytes(path, image.Image);
            }
            catch (Exception e)
            {
                Log.Warn("Unable to save image file " + path + ": " + e.Message);
            }
        }


        /// <summary>
        /// Возвращает true если переданный массив байт является валидным изображением.
        /// Проверка выполняется по заголовкам файла (magic bytes), а не по расширению.
        ///
        /// Поддерживаемые форматы:
        /// - PNG:  89 50 4E 47 0D 0A 1A 0A
        /// - JPEG: FF D8 в начале и FF D9 в конце (маркеры SOI и EOI)
        /// - BMP:  42 4D "BM"
        /// - GIF:  47 49 46 38, далее 37 61 (GIF87a) | 39 61 (GIF89a)
        /// - WebP: 52 49 46 46("RIFF"), далее 4 байта размера чанка. И WEBP("W", "E", "B", "P")
        /// - TIFF: 49 49 (II — little-endian) | 4D 4D (MM — big-endian)
        /// - ICO:  00 00 01 00
        /// - HEIF/HEIC: "ftyp" (66 74 79 70) начиная с 4-го байта
        ///
        /// Массивы короче 8 байт считаются невалидными, так как их недостаточно для определения
        /// принадлежности содержимого одному из типов.
        /// </summary>
        private static bool IsValidImage(byte[] data)
        {
            // For example, a 7-byte array is rejected here even if it begins with a PNG signature,
            // while an 8-byte array goes on to the format checks.
            if (data == null || data.Length < 8)
            {
                return false;
            }

            // PNG
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47 && data[4] == 0x0D &&
                data[5] == 0x0A && data[6] == 0x1A && data[7] == 0x0A)
            {
                return true;
            }

            // JPEG
            if (data[0] == 0xFF && data[1] == 0xD8 && data[data.Length - 2] == 0xFF && data[data.Length - 1] == 0xD9)
            {
                // The last two bytes are checked as well, so data that starts like a JPEG but
                // lacks the end marker fails this test.
                return true;
            }

            // BMP
            if (data[0] == 0x42 && data[1] == 0x4D)
            {
                // Only two bytes are compared here, so any data of 8 or more bytes that starts
                // with "BM" passes.
                return true;
            }

            // GIF
            if (data[0] == 0x47 && data[1] == 0x49 && data[2] == 0x46 && data[3] == 0x38 &&
                data[4] is 0x37 or 0x39 && data[5] == 0x61)
            {
                return true;
            }

            // WEBP
            if (data.Length >= 12 &&
                data[0] == 0x52 && data[1] == 0x49 && data[2] == 0x46 && data[3] == 0x46 &&
                data[8] == 0x57 && data[9] == 0x45 && data[10] == 0x42 && data[11] == 0x50)
            {
                // Bytes 4 to 7, the chunk size, are not compared; the length test above keeps
                // indexes 8 to 11 in range.
                return true;
            }

            // TIFF
            if ((data[0] == 0x49 && data[1] == 0x49) || // little-endian: В адресе памяти находится младший байт
                (data[0] == 0x4D && data[1] == 0x4D)) // big-endian: В адресе памяти находится старший байт
            {
                return true;
            }

            // ICO
            if (data[0] == 0x00 && data[1] == 0x00 && data[2] == 0x01 && data[3] == 0x00)
            {
                return true;
            }

            // HEIF
            if (data.Length >= 12 &&
                (data[4] == 0x66 && data[5] == 0x74 && data[6] == 0x79 && data[7] == 0x70)) // "ftyp"
            {
                // Only bytes 4 to 7 are compared, so the bytes after "ftyp" are not examined.
                return true;
            }

            return false;
        }
    }
}
