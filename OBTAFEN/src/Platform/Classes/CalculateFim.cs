/*
 * Computes the frequency of an intermodulation or harmonic product from two carrier frequencies as
 * a weighted sum x*f1 + y*f2, rounded to three decimals.
 */
using System;
using OBTAFEN.Platform.BasicData;

namespace OBTAFEN.Platform.Classes
{
    class CalculateFim
    {
        internal static double Fim(PIMOrder pimOrder, double f1, double f2, string band)
        {
            // For these bands and for the right-hand IM3/IM5 orders the carriers are swapped, so
            // the product lands on the other side of the pair.
            if (band == "DIG_DIV" || band == "LTE700U" || band == "LTE600" || pimOrder == PIMOrder.IM3R || pimOrder == PIMOrder.IM5R)
            {
                double tmp = f1;
                f1 = f2;
                f2 = tmp;
            }
            return Math.Round(calcFim(pimOrder, f1, f2), 3);
        }
        private static double calcFim(PIMOrder pimOrder, double f1, double f2)
        {

            int x, y;
            x = 1;
            y = 1;
            switch (pimOrder)
            {
                case PIMOrder.IM2:
                    x = 1; y = 1; return x * f1 + y * f2;
                case PIMOrder.IM4:
                    x = 3; y = -1; return x * f1 + y * f2;
                case PIMOrder.IM6:
                    x = 4; y = -2; return x * f1 + y * f2;
                case PIMOrder.IM8:
                    x = 5; y = -3; return x * f1 + y * f2;
                case PIMOrder.IM10:
                    x = 6; y = -4; return x * f1 + y * f2;
                default:
                    if (pimOrder == PIMOrder.HD2)
                    {
                        return f1 * 2;
                    }
                    if (pimOrder == PIMOrder.IM3L || pimOrder == PIMOrder.IM3R)
                    {
                        pimOrder = PIMOrder.IM3;
                    }
                    if (pimOrder == PIMOrder.IM5L || pimOrder == PIMOrder.IM5R)
                    {
                        pimOrder = PIMOrder.IM5;
                    }
                    PIMOrder p = pimOrder;
                    // For odd orders the coefficients come from the enum value n: x = n - (n-1)/2
                    // and y = n - x, giving x*f1 - y*f2; a value of 3 would give x=2, y=1, that is
                    // 2*f1 - f2.
                    x = (int)p - ((int)pimOrder - 1) / 2;
                    y = (int)p - x;
                    return (x * f1 - y * f2);
            }
        }
    }
}
