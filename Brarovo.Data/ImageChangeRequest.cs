/*
 * Describes one image change as a pair: a flag marking the image as deleted and a string holding
 * the new image; the constructor sets both, and each property can be reassigned.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ImageChangeRequest")]
    public class ImageChangeRequest
    {
        private bool isDeleted;
        private string newImage;

        protected ImageChangeRequest()
        {
        }

        public ImageChangeRequest(bool isDeleted, string newImage)
        {
            this.isDeleted = isDeleted;
            this.newImage = newImage;
        }

        public bool IsDeleted
        {
            get { return this.isDeleted; }
            set { this.isDeleted = value; }
        }

        public string NewImage
        {
            get { return this.newImage; }
            set { this.newImage = value; }
        }
    }
}
