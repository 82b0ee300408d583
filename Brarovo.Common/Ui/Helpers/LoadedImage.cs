/*
 * Holds a decoded image together with its raw bytes; Empty has both set to null.
 */
using System.Drawing;

namespace Brarovo.Common.Ui.Helpers
{
  public sealed class LoadedImage
  {
    public static readonly LoadedImage Empty = new LoadedImage(null, null);
    public Image Image { get; }
    public byte[] RawData { get; }

    public LoadedImage(Image image, byte[] rawData)
    {
      Image = image;
      RawData = rawData;
    }
  }
}
