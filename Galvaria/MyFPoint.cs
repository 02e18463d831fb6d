using System;

namespace Galvaria
{
    /// <summary>
    /// A 2D point or vector on the collision plane. Unitize and Multiply change it in place.
    /// </summary>
    public struct MyFPoint
    {
        public float X;

        public float Y;

        public MyFPoint(float nX, float nY)
        {
            this.X = nX;
            this.Y = nY;
        }

        public float Length()
        {
            return (float)Math.Sqrt(this.X * this.X + this.Y * this.Y);
        }

        /// <summary>
        /// Scales to length 1; a zero vector stays zero.
        /// </summary>
        public void Unitize()
        {
            float length = this.Length();
            if (length != 0f)
            {
                this.X /= length;
                this.Y /= length;
            }
        }

        public void Multiply(float mul)
        {
            this.X *= mul;
            this.Y *= mul;
        }

        public static MyFPoint operator +(MyFPoint a, MyFPoint b)
        {
            return new MyFPoint(a.X + b.X, a.Y + b.Y);
        }

        /// <summary>
        /// Cosine of the angle between the two vectors; 0 when either has no length.
        /// </summary>
        public float GetCosAngle(MyFPoint other)
        {
            float lengths = this.Length() * other.Length();
            if (lengths == 0f)
            {
                return 0f;
            }
            return (this.X * other.X + this.Y * other.Y) / lengths;
        }

        public float Distance(MyFPoint other)
        {
            return new MyFPoint(other.X - this.X, other.Y - this.Y).Length();
        }
    }
}
