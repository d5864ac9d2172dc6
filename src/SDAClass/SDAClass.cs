using System;

namespace SDAClass
{
    /// <summary>
    /// A point with double coordinates.
    /// </summary>
    [Serializable]
    public struct PointD
    {
        public double X;
        public double Y;

        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
