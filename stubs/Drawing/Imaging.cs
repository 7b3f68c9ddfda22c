// Stand-in for Microsoft.Drawing, the Windows Mobile imaging (IImage) helpers, done over System.Drawing.
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.Drawing
{
    public enum BufferDisposalFlag
    {
        None = 0,
        BufferDisposalFlagNone = 0
    }

    public interface IImage
    {
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
        uint GetPhysicalDimension(out Size size);
    }

    public interface IImagingFactory
    {
        uint CreateImageFromFile(string filename, out IImage image);
        uint CreateImageFromBuffer(byte[] buffer, uint size, BufferDisposalFlag disposalFlag, out IImage image);
    }

    /// <summary>An IImage over a decoded System.Drawing bitmap.</summary>
    public class BitmapImage : IImage
    {
        public BitmapImage(Bitmap bitmap) { Bitmap = bitmap; }

        public Bitmap Bitmap { get; private set; }

        public uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage)
        {
            Bitmap thumb = new Bitmap((int)Math.Max(1, thumbWidth), (int)Math.Max(1, thumbHeight));
            using (Graphics g = Graphics.FromImage(thumb))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(Bitmap, new Rectangle(0, 0, thumb.Width, thumb.Height));
            }
            thumbImage = new BitmapImage(thumb);
            return 0;
        }

        public uint GetPhysicalDimension(out Size size)
        {
            size = Bitmap.Size;
            return 0;
        }
    }

    public static class ImagingFactory
    {
        private class Factory : IImagingFactory
        {
            public uint CreateImageFromFile(string filename, out IImage image)
            {
                using (Image img = Image.FromFile(filename))
                    image = new BitmapImage(new Bitmap(img));
                return 0;
            }

            public uint CreateImageFromBuffer(byte[] buffer, uint size, BufferDisposalFlag disposalFlag, out IImage image)
            {
                using (MemoryStream ms = new MemoryStream(buffer, 0, (int)size))
                using (Image img = Image.FromStream(ms))
                    image = new BitmapImage(new Bitmap(img));
                return 0;
            }
        }

        public static IImagingFactory GetImaging()
        {
            return new Factory();
        }
    }

    public static class GraphicsExtension
    {
        public static void DrawImageAlphaChannel(this Graphics g, IImage image, Rectangle dest)
        {
            BitmapImage img = image as BitmapImage;
            if (img != null)
                g.DrawImage(img.Bitmap, dest);
        }
    }
}
