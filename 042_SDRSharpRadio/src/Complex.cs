/*
 * Defines a mutable single-precision complex value type with the arithmetic the DSP code needs:
 * products, sums, conjugate, modulus, phase, unit normalisation and construction from an angle.
 * Equality compares both parts exactly, with no tolerance. A float converts implicitly to a
 * complex with a zero imaginary part.
 */
using System;

namespace SDRSharp.Radio
{
    /// <summary>
    /// A complex sample: two floats, Real then Imag, so a Complex* can be read as interleaved floats.
    /// </summary>
    public struct Complex : IEquatable<Complex>
    {
        /// <summary>
        /// Normalize also returns this for a zero input.
        /// </summary>
        public static readonly Complex Zero = new Complex(0.0f, 0.0f);

        public float Real;
        public float Imag;

        public Complex(float real, float imaginary)
        {
            Real = real;
            Imag = imaginary;
        }

        public float Modulus()
        {
            return (float)Math.Sqrt(Real * Real + Imag * Imag);
        }

        public double ArgumentDouble()
        {
            // The result is in -π..π, and Zero gives 0.
            return Math.Atan2(Imag, Real);
        }

        public Complex Conjugate()
        {
            return new Complex(Real, -Imag);
        }

        /// <summary>
        /// The same phase at unit modulus; zero stays zero.
        /// </summary>
        public Complex Normalize()
        {
            var m = Modulus();
            return m > 0.0f ? new Complex(Real / m, Imag / m) : Zero;
        }

        /// <summary>
        /// Example: angle π/2 gives about 0+1i. Multiplying by this value rotates a sample by the
        /// angle.
        /// </summary>
        public static Complex FromAngle(double angle)
        {
            return new Complex((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public static Complex operator *(Complex a, Complex b)
        {
            // Example: (1+2i)(3+4i) = (3-8) + (4+6)i = -5+10i.
            return new Complex(a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real);
        }

        public static Complex operator *(Complex a, float b)
        {
            return new Complex(a.Real * b, a.Imag * b);
        }

        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.Real + b.Real, a.Imag + b.Imag);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            return new Complex(a.Real - b.Real, a.Imag - b.Imag);
        }

        public static bool operator ==(Complex a, Complex b)
        {
            // The comparison is exact, so a value with a NaN part is never equal, not even to
            // itself. Equals follows the same rule.
            return a.Real == b.Real && a.Imag == b.Imag;
        }

        public static bool operator !=(Complex a, Complex b)
        {
            return !(a == b);
        }

        public static implicit operator Complex(float real)
        {
            return new Complex(real, 0.0f);
        }

        public bool Equals(Complex other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Complex other && this == other;
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before the XOR keeps swapped parts, such as 1+2i and 2+1i, from
            // hashing alike as often as they would with a plain XOR.
            return Real.GetHashCode() * 397 ^ Imag.GetHashCode();
        }

        public override string ToString()
        {
            // Example: Real 1 and Imag -2 give "1 -2i". The numbers are formatted in the current
            // culture.
            return string.Format("{0} {1}{2}i", Real, Imag < 0 ? "-" : "+", Math.Abs(Imag));
        }
    }
}
