/*
 * Static easing curves that map a progress value k, normally 0 to 1, to an eased value that starts
 * near 0 and ends near 1. Each nested class offers In (slow start), Out (slow end) and InOut.
 * InOut doubles k, runs a half-scaled In for the first half and a shifted Out for the second. Back
 * and Elastic overshoot past the ends along the way.
 */
using UnityEngine;

public class Easing
{
    public static float Linear(float k)
    {
        return k;
    }

    public class Quadratic
    {
        public static float In(float k)
        {
            return k * k;
        }

        public static float Out(float k)
        {
            return k * (2f - k);
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f)
            {
                return 0.5f * k * k;
            }

            // Here k lies in [1,2) and --k moves it to [0,1). For k=0.75: k becomes 1.5, then 0.5,
            // giving -0.5*(0.5*-1.5-1)=0.875.
            return -0.5f * (--k * (k - 2f) - 1f);
        }
    }

    public class Cubic
    {
        public static float In(float k)
        {
            return k * k * k;
        }

        public static float Out(float k)
        {
            // The prefix decrement runs before the other reads of k, so this is 1+(k-1)^3; k=0.5
            // gives 0.875.
            return 1f + (--k) * k * k;
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f)
            {
                return 0.5f * k * k * k;
            }
            return 0.5f * ((k -= 2f) * k * k + 2f);
        }
    }

    public class Quartic
    {
        public static float In(float k)
        {
            return k * k * k * k;
        }

        public static float Out(float k)
        {
            return 1f - (--k) * k * k * k;
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f)
            {
                return 0.5f * k * k * k * k;
            }
            return -0.5f * ((k -= 2f) * k * k * k - 2f);
        }
    }

    public class Quintic
    {
        public static float In(float k)
        {
            return k * k * k * k * k;
        }

        public static float Out(float k)
        {
            return 1f + (--k) * k * k * k * k;
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f)
            {
                return 0.5f * k * k * k * k * k;
            }
            return 0.5f * ((k -= 2f) * k * k * k * k + 2f);
        }
    }

    public class Sinusoidal
    {
        public static float In(float k)
        {
            return 1f - Mathf.Cos(k * Mathf.PI / 2f);
        }

        public static float Out(float k)
        {
            return Mathf.Sin(k * Mathf.PI / 2f);
        }

        public static float InOut(float k)
        {
            return 0.5f * (1f - Mathf.Cos(Mathf.PI * k));
        }
    }

    public class Exponential
    {
        public static float In(float k)
        {
            // 1024^(k-1) equals 2^(10(k-1)). At k=0 it would give 1/1024, so 0 is returned
            // exactly.
            return k == 0.0f ? 0.0f : Mathf.Pow(1024f, k - 1f);
        }

        public static float Out(float k)
        {
            // Without the k==1 check the result would stop at 1-2^-10, about 0.999.
            return k == 1.0f ? 1.0f : 1f - Mathf.Pow(2f, -10f * k);
        }

        public static float InOut(float k)
        {
            if (k == 0f) return 0f;

            if (k == 1f) return 1f;

            if ((k *= 2f) < 1f) return 0.5f * Mathf.Pow(1024f, k - 1f);

            return 0.5f * (-Mathf.Pow(2f, -10f * (k - 1f)) + 2f);
        }
    }

    public class Circular
    {
        public static float In(float k)
        {
            return 1f - Mathf.Sqrt(1f - k * k);
        }

        public static float Out(float k)
        {
            return Mathf.Sqrt(1f - (--k * k));
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f) return -0.5f * (Mathf.Sqrt(1f - k * k) - 1);

            return 0.5f * (Mathf.Sqrt(1f - (k -= 2f) * k) + 1f);
        }
    }

    public class Elastic
    {
        public static float In(float k)
        {
            if (k == 0) return 0f;

            if (k == 1) return 1f;

            // k -= 1 runs before the sine reads k, so both factors use k-1. The sine has period
            // 0.4 and a 0.1 shift, so it equals -1 where k-1 is 0, making the product 1 there.
            return -Mathf.Pow(2f, 10f * (k -= 1f)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f);
        }

        public static float Out(float k)
        {
            if (k == 0) return 0f;

            if (k == 1) return 1f;

            return Mathf.Pow(2f, -10f * k) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f) + 1f;
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f)
            {
                return -0.5f * Mathf.Pow(2f, 10f * (k -= 1f)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f);
            }
            return Mathf.Pow(2f, -10f * (k -= 1f)) * Mathf.Sin((k - 0.1f) *
                (2f * Mathf.PI) / 0.4f) * 0.5f + 1f;
        }
    }

    public class Back
    {
        /// <summary>
        /// s sets how far Back dips past the start; for example In(0.5) is about -0.088. s2, about
        /// 2.59, is the larger overshoot used by InOut.
        /// </summary>
        static float s = 1.70158f;
        static float s2 = s * 1.525f;

        public static float In(float k)
        {
            return k * k * ((s + 1f) * k - s);
        }

        public static float Out(float k)
        {
            return (k -= 1f) * k * ((s + 1f) * k + s) + 1f;
        }

        public static float InOut(float k)
        {
            if ((k *= 2f) < 1f)
            {
                return 0.5f * (k * k * ((s2 + 1f) * k - s2));
            }

            return 0.5f * ((k -= 2f) * k * ((s2 + 1f) * k + s2) + 2f);
        }
    }

    public class Bounce
    {
        public static float In(float k)
        {
            // Mirrors Out in both time and value.
            return 1f - Out(1f - k);
        }

        public static float Out(float k)
        {
            // Builds the curve from four parabolas with 7.5625 = 2.75², so the first reaches 1 at
            // k=1/2.75, about 0.364. Each later arc touches 1 at its ends and drops to 0.75,
            // 0.9375 and 0.984375 at its middle.
            if (k < (1f / 2.75f))
            {
                return 7.5625f * k * k;
            }
            else if (k < (2 / 2.75f))
            {
                return 7.5625f * (k -= (1.5f / 2.75f)) * k + 0.75f;
            }
            else if (k < (2.5f / 2.75f))
            {
                return 7.5625f * (k -= (2.25f / 2.75f)) * k + 0.9375f;
            }
            else
            {
                return 7.5625f * (k -= (2.625f / 2.75f)) * k + 0.984375f;
            }
        }

        public static float InOut(float k)
        {
            // The first half runs In on doubled k, scaled to 0–0.5; the second runs Out, shifted
            // to 0.5–1.
            if (k < 0.5f) return In(k * 2.0f) * 0.5f;
            return Out(k * 2f - 1) * 0.5f + 0.5f;
        }
    }
}
