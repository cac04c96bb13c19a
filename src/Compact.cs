using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


namespace SkewCorrectionNS
{
    [Serializable]
    public class Compact
    {
        public const int MaxHeight = 600;  //original images will be converted to this height

        public int[][] Strips { get; private set; }     //array of strips of image, each strip is a column image (very 'deformed')
        public int Height { get; private set; }     //height of original img - IMPORTANT: copacted.Width != source.Width  (compaction along X)
        public int Width { get; private set; }      //width of every strip
        public float Scale { get; private set; }    //scale to convert original image to the one with MaxHeight (MaxHeight is basically full image height now)
        public int SourceHeight { get; private set; }   //height of original img
        public int SourceWidth { get; private set; }    //width of original img
        
        public bool IsVertical { get; private set; }   //is compacted vertically?


        //Builds Compact instance
        //populates Strips and other public properties with required values
        public Compact(Bitmap img, int stripCount, bool vert = false)
        {
            SourceHeight = img.Height;
            SourceWidth = img.Width;

            IsVertical = vert;
            // Scale shrinks only tall images so the height becomes MaxHeight, e.g. a source 1200
            // high gives 0.5; shorter images keep 1.
            Scale = (SourceHeight > MaxHeight) ? (1f * MaxHeight / SourceHeight) : 1f;
            
            // When vertical, the source width is the length that gets scaled, so strips run along
            // X instead of Y.
            Height = (int)(((IsVertical) ? SourceWidth : SourceHeight) * Scale);
            Width = stripCount;

            
            // The whole image is squeezed into stripCount pixels across the strips, so each strip
            // pixel averages a wide band of the source.
            int w = vert ? Height : Width;
            int h = vert ? Width : Height;
            //creates new Bitmap with dimensions equal to scaled img dimensions
            using (var bmp = new Bitmap(w, h))
            using (var graph = Graphics.FromImage(bmp))
            {
                graph.InterpolationMode = InterpolationMode.HighQualityBilinear;

                graph.DrawImage(img, 
                    0, 0, 
                    w, h);

                //creates ImageWrapper - which helps to get/set pixels to target image quickly
                //see ImageWrapper.cs file for details
                using (var wBmp = new ImageWrapper(bmp, true))
                {
                    // Strips has one entry per strip, and each holds Height samples along the
                    // strip's length.
                    Strips = new int[Width][];

                    for (int i = 0; i < Strips.Length; i++)
                    {
                        var s = Strips[i] = new int[Height];  //every strip is the column of image pixels i.e. Strips[i].Length == Bmp.Height == Height
                        // Only the green channel is kept, as a brightness value for comparing
                        // strips.
                        if (!vert)
                        for (int j = 0; j < s.Length; j++)
                            s[j] = wBmp[i, j].G;    //j - goes vertically and has correct addressing for wBmp
                        else
                        for (int j = 0; j < s.Length; j++)
                            s[j] = wBmp[j, i].G;


                    }
                }

            }



        }
    }
}
