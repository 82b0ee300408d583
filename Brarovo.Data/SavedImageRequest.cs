/*
 * Carries an image to be saved as a string in EncodedImage, together with an optional image id and
 * a source string.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	[DataClass("SavedImageRequest")]
	public class SavedImageRequest {
			/// <summary>
			/// Nullable, so a request can carry no id; the parameterless constructor leaves all
			/// three fields null.
			/// </summary>
			private Guid? imageId;
			private string encodedImage;
			private string source;
		
			public SavedImageRequest() { }
			
			public SavedImageRequest(Guid? imageId, string encodedImage, string source) {
				this.imageId = imageId;
				this.encodedImage = encodedImage;
				this.source = source;
			}
		
		public Guid? ImageId {
			get { return imageId; }
			set { imageId = value; }
		}
		public string EncodedImage {
			get { return encodedImage; }
			set { encodedImage = value; }
		}
		public string Source {
			get { return source; }
			set { source = value; }
		}
	}
}
