/*
 * One shared Random source: Float gives a value from 0 up to but excluding max, and Int gives 0 to
 * max minus one.
 */
using System;

namespace NeonJumper
{
    static class Rand
    {

        static Random random = new Random();

        public static float Float(float max)
        {
            return (float)(random.NextDouble() * max);
        }

        public static int Int(int max)
        {
            return random.Next(max);
        }

    }
}
