// Stand-in for UnityEngine.Random (Unity engine), written from the calls src/ makes.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        [Serializable]
        public struct State { internal ulong s; }

        static ulong s_State = 0x853C49E6748FEA9BUL;

        /// <summary>
        /// The single 64-bit state and this generator differ from Unity's Xorshift128 with its
        /// four-word State, so a given seed or saved state yields other numbers than it would in
        /// Unity.
        /// </summary>
        static uint Next()
        {
            // xorshift64*
            ulong x = s_State;
            x ^= x >> 12; x ^= x << 25; x ^= x >> 27;
            s_State = x;
            return (uint)((x * 2685821657736338717UL) >> 32);
        }

        public static void InitState(int seed)
        {
            s_State = (ulong)(uint)seed * 6364136223846793005UL + 1442695040888963407UL;
            if (s_State == 0) s_State = 1;
            Next();
        }
        [Obsolete] public static int seed { get => (int)s_State; set => InitState(value); }
        public static State state { get => new State { s = s_State }; set => s_State = value.s == 0 ? 1 : value.s; }

        public static float value => Next() / 4294967295f;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
        }
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = insideUnitSphere;
                    if (v.sqrMagnitude > 1e-6f) return v.normalized;
                }
            }
        }
        public static Quaternion rotation => Quaternion.Normalize(new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)));
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
        public static Color ColorHSV(float hueMin, float hueMax) => Color.HSVToRGB(Range(hueMin, hueMax), value, value);
    }
}
