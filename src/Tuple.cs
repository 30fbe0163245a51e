/*
 * Minimal mutable pair and triple with properties A, B and C. The non-generic Tuple only provides
 * Create helpers that infer the type arguments. The triple derives from the pair, so it can be
 * passed where a pair of its first two types is expected.
 */
using System;

namespace LanbeTia.Unity.Mmaf
{
    public class Tuple
    {
        public static Tuple<T1, T2> Create<T1, T2>(T1 a, T2 b)
        {
            return new Tuple<T1, T2>(a, b);
        }

        public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 a, T2 b, T3 c)
        {
            return new Tuple<T1, T2, T3>(a, b, c);
        }
    }

    public class Tuple<T1, T2>
    {
        public Tuple(T1 a, T2 b)
        {
            A = a;
            B = b;
        }

        public T1 A { get; set; }
        public T2 B { get; set; }
    }

    public class Tuple<T1, T2, T3> : Tuple<T1, T2>
    {
        public Tuple(T1 a, T2 b, T3 c) : base(a, b)
        {
            C = c;
        }

        public T3 C { get; set; }
    }
}
