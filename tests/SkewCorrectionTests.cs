using System;
using System.Drawing;
using SkewCorrectionNS;
using Xunit;

public class SkewCorrectionTests
{
    //green value that does not repeat along y within a shift of 70
    static int Green(int x, int y) => (y * y * 7 + y * 13 + x * 5) & 255;

    static Bitmap Pattern(int width, int height)
    {
        var bmp = new Bitmap(width, height);
        for (int x = 0; x < width; x++)
            for (int y = 0; y < height; y++)
                bmp.SetPixel(x, y, Color.FromArgb(0, Green(x, y), 0));
        return bmp;
    }

    //a page of word-like strokes in lines and paragraphs, rotated by degrees about its centre; vert draws the lines down the page
    static Bitmap Page(int width, int height, float degrees, bool vert = false)
    {
        var bmp = new Bitmap(width, height);
        using (var g = Graphics.FromImage(bmp))
        {
            g.Clear(Color.White);
            g.TranslateTransform(width / 2f, height / 2f);
            g.RotateTransform(degrees);
            g.TranslateTransform(-width / 2f, -height / 2f);
            // for a vertical page, lines step along x and words along y
            int across = vert ? height : width, along = vert ? width : height;
            for (int line = 40, n = 0; line < along - 60; n++)
            {
                // line heights run from 8 to 14, since * and % bind before +
                int h = 8 + n * 5 % 7;
                for (int x = 40, k = 0; x < across - 40; k++)
                {
                    int w = 20 + (k * 37 + n * 11) % 50;
                    g.FillRectangle(Brushes.Black, vert ? new Rectangle(line, x, h, w) : new Rectangle(x, line, w, h));
                    x += w + 5;
                }
                // every fifth line adds a 20 pixel paragraph gap, the others 0 to 4 extra
                line += h + 10 + (n % 5 == 4 ? 20 : n * 3 % 5);
            }
        }
        return bmp;
    }

    static double Degrees(double radians) => radians * 180 / Math.PI;

    //along Y strip i is column i of the drawing, along X it is row i
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CompactKeepsGreenOfEachDrawnPixel(bool vert)
    {
        // the drawing is transposed for vert, so both cases give 100 strips of 300
        using (var bmp = Pattern(vert ? 300 : 100, vert ? 100 : 300))
        {
            var c = new Compact(bmp, 100, vert);
            Assert.Equal(vert, c.IsVertical);
            Assert.Equal(new[] { bmp.Width, bmp.Height, 100, 300, 1f }, new[] { c.SourceWidth, c.SourceHeight, c.Width, c.Height, c.Scale });
            Assert.Equal(100, c.Strips.Length);
            for (int i = 0; i < 100; i++)
                for (int j = 0; j < 300; j++)
                    Assert.Equal(vert ? Green(j, i) : Green(i, j), c.Strips[i][j]);
        }
    }

    //an 800 wide image with every fourth column black, squeezed into 100 strips: each strip is 3/4 white
    [Fact]
    public void CompactAveragesEachBandOfColumns()
    {
        using (var bmp = new Bitmap(800, 20))
        {
            for (int x = 0; x < 800; x++)
                for (int y = 0; y < 20; y++)
                    bmp.SetPixel(x, y, x % 4 == 0 ? Color.Black : Color.White);
            var c = new Compact(bmp, 100);
            // each strip covers 8 columns, 2 of them black: 255 * 6 / 8 = 191
            for (int i = 0; i < 100; i++)
                Assert.InRange(c.Strips[i][10], 180, 200);
        }
    }

    [Fact]
    public void TallImageIsScaledToMaxHeight()
    {
        using (var bmp = new Bitmap(200, 1200))
        {
            var c = new Compact(bmp, 50);
            // the scale shrinks a 1200 high page to MaxHeight rows
            Assert.Equal(0.5f, c.Scale);
            Assert.Equal(Compact.MaxHeight, c.Height);
            Assert.Equal(Compact.MaxHeight, c.Strips[49].Length);
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(3)]
    public void FindsRotateAngleOfPage(float degrees)
    {
        using (var bmp = Page(800, 600, degrees))
            Assert.InRange(Degrees(SkewCalculator.FindRotateAngle(new Compact(bmp, 100), 40, 50)), degrees - 0.5, degrees + 0.5);
    }

    [Fact]
    public void FindsRotateAngleOfVerticalCompactOfWidePage()
    {
        using (var bmp = Page(1200, 800, 3, true))
            Assert.InRange(Math.Abs(Degrees(SkewCalculator.FindRotateAngle(new Compact(bmp, 100, true), 40, 50))), 2.5, 3.5);
    }

    //strips 50 and 51 hold strips 40 and 41 moved down by shift1 and shift2
    [Theory]
    [InlineData(4, 5, 4.5)]    //close shifts are averaged
    [InlineData(10, 2, 2)]     //far apart, the smaller in size is taken
    [InlineData(2, -10, 2)]
    [InlineData(-3, 3, 3)]     //on a tie in size, shift2
    public void ChoosesShiftOfTwoStripPairs(int shift1, int shift2, double shift)
    {
        using (var bmp = new Bitmap(100, 300))
        {
            for (int y = 0; y < 300; y++)
            {
                bmp.SetPixel(40, y, Color.FromArgb(0, Green(0, y), 0));
                bmp.SetPixel(41, y, Color.FromArgb(0, Green(0, y), 0));
                // y - shift may be negative; Green still gives a value there
                bmp.SetPixel(50, y, Color.FromArgb(0, Green(0, y - shift1), 0));
                bmp.SetPixel(51, y, Color.FromArgb(0, Green(0, y - shift2), 0));
            }
            // strips 40 and 50 are 10 apart, so a shift of 4.5 gives atan(0.45), about 0.4229
            // radians, checked to 9 places
            Assert.Equal(Math.Atan2(shift, 10), SkewCalculator.FindRotateAngle(new Compact(bmp, 100), 40, 50), 9);
        }
    }
}
