/*
 * Describes finite fields by their characteristic and dimension, and extension fields by their
 * subfield, their degree and the minimal polynomial that defines them.
 */
using Org.BouncyCastle.Math;

namespace Org.BouncyCastle.Math.Field
{
    public interface IExtensionField : IFiniteField
    {
        IFiniteField Subfield { get; }

        int Degree { get; }
    }

    public interface IFiniteField
    {
        BigInteger Characteristic { get; }

        int Dimension { get; }
    }

    public interface IPolynomial
    {
        int Degree { get; }

        /// <summary>
        /// Returns the exponents of the terms present in the polynomial.
        /// </summary>
        int[] GetExponentsPresent();
    }

    public interface IPolynomialExtensionField : IExtensionField, IFiniteField
    {
        IPolynomial MinimalPolynomial { get; }
    }
}
