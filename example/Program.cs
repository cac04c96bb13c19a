using System;
using System.Drawing;
using SkewCorrectionNS;

//prints the skew of the page image named on the command line, in degrees
class Program
{
    static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- page.png");
            return;
        }

        using (var img = new Bitmap(args[0]))
        {
            var compact = new Compact(img, 100);
            double angle = SkewCalculator.FindRotateAngle(compact, 45, 55);
            Console.WriteLine("{0:F2} degrees", angle * 180 / Math.PI);
        }
    }
}
