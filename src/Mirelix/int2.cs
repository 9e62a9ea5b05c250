/*
 * Integer 2D vector with component-wise arithmetic and a chessboard length.
 */
using System;

namespace Mirelix
{
    public struct int2
    {
        public int X;
        public int Y;

        public int2(int x, int y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// (3,-5) gives 5, the larger absolute component.
        /// </summary>
        public int ChessLength { get { return Math.Max(Math.Abs(X), Math.Abs(Y)); } }

        public static int2 operator +(int2 a, int2 b) { return new int2(a.X + b.X, a.Y + b.Y); }
        public static int2 operator -(int2 a, int2 b) { return new int2(a.X - b.X, a.Y - b.Y); }
        public static int2 operator *(int2 a, int k) { return new int2(a.X * k, a.Y * k); }
        /// <summary>
        /// Division truncates toward zero, so (-3,5)/2 is (-1,2). A k of 0 throws
        /// DivideByZeroException.
        /// </summary>
        public static int2 operator /(int2 a, int k) { return new int2(a.X / k, a.Y / k); }
    }
}
