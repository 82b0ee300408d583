/*
 * Popup controller that identifies a guest from a photo. On the OK event it JPEG-encodes the
 * model's photo, sends it as Base64 to the face service to identify, and, if that gives no id and
 * the model allows it, registers the photo as a new guest. A non-empty id closes the popup with
 * authorization data searched by that id. Otherwise an error box is shown and the popup stays
 * open.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Data;
using Brarovo.Data.V3;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ValueRangeConstraints;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.BraratroCard51 {
	/// <summary>
	/// Контроллер Popup "Идентификация по фото"
	/// </summary>
	public sealed class BraratroCard51AuthByPhotoController : PopupController {

		private readonly IBraratroCard51AuthByPhotoModel model;

		internal BraratroCard51AuthByPhotoController(IBraratroCard51AuthByPhotoModel model, IPopup popup) : base(popup) {
			if(model == null) {
				throw new ArgumentNullException(nameof(model));
			}
			this.model = model;
			Events.BraratroCard51AuthByPhotoOk += Events_BraratroCard51AuthByPhotoOk;
		}

		private void Events_BraratroCard51AuthByPhotoOk(object sender, RoutedEventArgs e) {
			string dataBase64;
			// The photo is encoded once, into memory, and the same Base64 string is used for both
			// the identify call and the register call.
			var encoder = new JpegBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(model.Photo));
			string findFaceId = null;
			using(var stream = new MemoryStream()) {
				encoder.Save(stream);
				dataBase64 = Convert.ToBase64String(stream.ToArray());
			}

			// If the call throws BrarovoServiceException, findFaceId stays null, and the code goes
			// on to the registration attempt or the error message.
			CallServerSafe(() => { 
				findFaceId = ServiceClientFactory.FindFaceService.IdentifyPhoto(dataBase64).CallSync(); 
			}, BrdLocalResources.GettingFindFaceIdFromPhoto);

			// Registration is tried only when identification left the id null or empty and the
			// model's CreateGuestIfNotFound flag is set.
			if(string.IsNullOrEmpty(findFaceId) && model.CreateGuestIfNotFound) {
				CallServerSafe(() => {
					findFaceId = ServiceClientFactory.FindFaceService.RegisterGuestPhoto(dataBase64).CallSync(); 
				}, BrdLocalResources.GettingFindFaceIdFromPhoto);
			}
			if(string.IsNullOrEmpty(findFaceId)) {
				Controller.ViewManager.MessageBox.ShowOk(BrdLocalResources.GuestPhotoAdditionFailed, BrdLocalResources.Error, false);
			} else {
				ClosePopup(new AuthorizationData(findFaceId, SearchScope.FindFaceId, false, false));
			}

		}

		/// <summary>
		/// Runs the action under the view manager's progress bar and discards
		/// BrarovoServiceException. Callers can tell that a call failed only from the state the
		/// action left behind, such as an id that is still null.
		/// </summary>
		private void CallServerSafe(Action actionToCall, string progressBarMsg) {
			try {
				Controller.ViewManager.ExecuteWithProgressBar(actionToCall, progressBarMsg);
			} catch(BrarovoServiceException) {}
		}
	}
}
