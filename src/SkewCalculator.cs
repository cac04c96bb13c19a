using System;

namespace SkewCorrectionNS
{
    public static class SkewCalculator
    {
        //calculates rotate angle to compensate found skew
        //uses two neighbour strips and tries to calculate skew between of these two strips
        //to get more precise value - it uses neighbour strips as well
        public static double FindRotateAngle(Compact compact, int stripX1, int stripX2, int maxSkew = 70)
        {
            double shift = 0;

            //try to find best relative shift for first pair of strips X1, X2  (neighbour strips)
            int shift1 = FindBestShift(compact, stripX1, stripX2, -maxSkew, maxSkew);
            //try to find best relative shift for second pair of strips X1, X2  (neighbour strips)
            int shift2 = FindBestShift(compact, stripX1 + 1, stripX2 + 1, -maxSkew, maxSkew);

            //if the difference between these shifts is 2 or more, then the area is noisy, and we'll take the smaller modulo value of shifts
            if (Math.Abs(shift1 - shift2) >= 2)
            {
                // On a tie in size, shift2 is taken.
                if (Math.Abs(shift1) >= Math.Abs(shift2))
                    shift = shift2;
                else
                    shift = shift1;
            }
            else    //if the difference is very small (less than 2 pixels) we'll take the average between these 2 shifts
                 shift = (shift1 + shift2) / 2.0;

            //calculation of rotate angle, including scale - shift depends on document scale
            return Math.Atan2(shift / compact.Scale, (stripX2 - stripX1) * (compact.IsVertical ? compact.SourceHeight : compact.SourceWidth) / compact.Width);
        }

        //To find relative shift we try to check all required shifts between startShift and endShift
        //then calc some special function - correlation function for the current shift
        //then we take the shift with the best value of correlation function
        //between two strips - despite on the noisy area these strips can be
        private static int FindBestShift(Compact compact, int x1, int x2, int startShift, int endShift)
        {
            // Starting at MinValue means the first tested shift is always accepted.
            double best = double.MinValue;
            int bestPos = 0;
            for (int shift = startShift; shift <= endShift; shift++)
            {
                double value = CalcCorr(compact, x1, x2, shift);

                // The comparison is strict, so on equal scores the most negative shift wins.
                if (value > best)
                {
                    best = value;
                    bestPos = shift;
                }

            }

            return bestPos;
        }


        //This is a special function - correlation function - we use it to find relative shift for cirtain shift value
        //it calculates sum by all pixels in strip1[i] and strip2[i + shift] of - abs(strip1[i] - strip2[i + shift]) - negative summ deltaavereged with strip length
        private static double CalcCorr(Compact compact, int x1, int x2, int shift)
        {
            // Only the overlapping rows are compared. For Height 600 and shift 10, y runs 0..589
            // and s2 is read at 10..599.
            int yStart = (shift < 0) ? (-shift) : 0;
            int yEnd = (shift > 0) ? (compact.Height - shift - 1) : (compact.Height - 1);

            int result = 0;

            int[] s1 = compact.Strips[x1];
            int[] s2 = compact.Strips[x2];
            for (int y = yStart; y <= yEnd; y++)
                result += -Math.Abs(s1[y] - s2[y + shift]);
            // The sum is rescaled to the full strip length, so larger shifts with fewer
            // overlapping rows are not favoured. For example, with length 600 and shift 10 the
            // factor is 600/590.
            return 1.0 * s1.Length * result / (s1.Length - Math.Abs(shift));



        }

    }
}
