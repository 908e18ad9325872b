/*
 * Computes a float modulus whose result, for a nonzero divisor, lies in [0, |divisor|).
 */
using UnityEngine;

public static class MathUtil {
	// The % operator can yield a negative remainder with
	// floating point numbers: i.e. -26 % 24 gives -2 instead of the desired 22
    public static float ModulusWithPositiveRemainder(float dividend, float divisor)
    {
        if (divisor < 0)
        {
            // Just flip the offending sign, which won't break the outcome because dividing by a negative
            // number changes the sign of your final result
            divisor = -divisor;
        }
        // For -7 and 3, the remainder -1 becomes 2. A zero divisor gives NaN, which fails the test
        // below and is returned as is.
        float remainder = dividend % divisor;
        // If our remainder is negative, shift it to the other side of the divisor
        return remainder < 0 ? remainder + divisor : remainder;
    }
}
