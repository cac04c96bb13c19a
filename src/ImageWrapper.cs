using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace SkewCorrectionNS
{
    //gives quick access to pixels of a Bitmap through its locked bits
    //the bits stay locked until Dispose
    public class ImageWrapper : IDisposable
    {
        private readonly Bitmap bmp;
        private readonly BitmapData data;

        //readOnly chooses the lock mode
        public ImageWrapper(Bitmap bmp, bool readOnly)
        {
            this.bmp = bmp;
            data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                readOnly ? ImageLockMode.ReadOnly : ImageLockMode.ReadWrite,
                PixelFormat.Format32bppArgb);
        }

        //pixel in column x, row y
        public Color this[int x, int y]
        {
            get { return Color.FromArgb(Marshal.ReadInt32(data.Scan0, y * data.Stride + x * 4)); }
        }

        public void Dispose()
        {
            bmp.UnlockBits(data);
        }
    }
}
