// Stand-in for UnityEngine's math value types: Vector2/3/4, Quaternion, Color, Rect, Ray, Mathf, Random.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        /// <summary>
        /// Below a magnitude of 1e-5 this returns zero instead of dividing. For example, (3, 4) has
        /// magnitude 5 and becomes (0.6, 0.8).
        /// </summary>
        public Vector2 normalized => magnitude > 1E-05f ? this * (1f / magnitude) : zero;

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static float Angle(Vector2 from, Vector2 to)
        {
            // Both arguments convert implicitly to Vector3 with z = 0, so the result is the
            // unsigned angle in degrees, from 0 to 180, as Vector3.Angle computes it.
            return Vector3.Angle(from, to);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// == compares with a tolerance: the squared length of the difference must be below 1e-10,
        /// so each component may differ by about 1e-5. Equals and GetHashCode compare exactly, so
        /// two vectors can be == without being Equals.
        /// </summary>
        public static bool operator ==(Vector2 lhs, Vector2 rhs) => (lhs - rhs).sqrMagnitude < 1E-10f;
        public static bool operator !=(Vector2 lhs, Vector2 rhs) => !(lhs == rhs);
        /// <summary>
        /// Converting from Vector3 drops z without any check; converting back sets z to 0.
        /// </summary>
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
        /// <summary>
        /// Invariant culture with one decimal place, so (2, 3.14) prints as "(2.0, 3.1)" whatever
        /// the machine's locale is.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        /// <summary>
        /// Uses the same 1e-5 cutoff as Vector2.normalized, so near-zero vectors become zero rather
        /// than Inf or NaN.
        /// </summary>
        public Vector3 normalized => magnitude > 1E-05f ? this / magnitude : zero;

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        /// <summary>
        /// Component form of the cross product. For example, Cross(right, up) = (0·0−0·1, 0·0−1·0,
        /// 1·1−0·0) = (0, 0, 1), which is forward.
        /// </summary>
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Angle(Vector3 from, Vector3 to)
        {
            // d is the product of both magnitudes, so if either vector is near zero the angle is
            // 0. The clamp keeps Acos defined when rounding pushes the cosine just past ±1. For
            // example, Angle(right, up): dot 0, d 1, Acos(0) gives 90.
            float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
            return d < 1E-15f ? 0f : (float)Math.Acos(Math.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);

        /// <summary>
        /// Equality here is exact, field by field. Vector4 defines no == operator.
        /// </summary>
        public override bool Equals(object other) => other is Vector4 v && x == v.x && y == v.y && z == v.z && w == v.w;
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            // Takes the angle in degrees and uses the half angle. For example, 90° about up gives
            // sin 45° ≈ 0.7071, so the result is (0, 0.7071, 0, 0.7071). A zero axis normalizes to
            // zero, which gives (0, 0, 0, cos).
            Vector3 n = axis.normalized * Mathf.Sin(angle * Mathf.Deg2Rad * 0.5f);
            return new Quaternion(n.x, n.y, n.z, Mathf.Cos(angle * Mathf.Deg2Rad * 0.5f));
        }

        // Unity's order: Z first, then X, then Y.
        public static Quaternion Euler(Vector3 euler)
        {
            // A product of quaternions applies its right-hand factor first, so writing Y·X·Z gives
            // the stated order.
            return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, new Vector3(1f, 0f, 0f)) * AngleAxis(euler.z, Vector3.forward);
        }

        /// <summary>
        /// Negating xyz inverts only a unit quaternion. The ones built here by AngleAxis,
        /// FromToRotation and LookRotation are unit length.
        /// </summary>
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 f = fromDirection.normalized;
            Vector3 t = toDirection.normalized;
            // Uses cross(f, t) as xyz and 1 + dot as w, then normalizes. This gives the half-angle
            // quaternion of the shortest arc. From (1,0,0) to (0,1,0): c = (0,0,1), w = 1, m = √2,
            // so the result is (0, 0, 0.7071, 0.7071), which is 90° about z.
            Vector3 c = Vector3.Cross(f, t);
            float w = 1f + Vector3.Dot(f, t);
            // Opposite directions make w ≈ 0 and c ≈ 0, so the axis is undefined. Any axis
            // perpendicular to f then gives a 180° turn. For f = (1,0,0) the first choice gives c
            // = (0,1,0), a half turn about y. A zero f skips this case and ends as identity,
            // because w stays 1.
            if (w < 1E-06f && f.sqrMagnitude > 0f)
            {
                c = Math.Abs(f.x) > Math.Abs(f.z) ? new Vector3(-f.y, f.x, 0f) : new Vector3(0f, -f.z, f.y);
                w = 0f;
            }
            float m = (float)Math.Sqrt(c.sqrMagnitude + w * w);
            return m < 1E-12f ? identity : new Quaternion(c.x / m, c.y / m, c.z / m, w / m);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            // r is the right axis. If upwards is parallel to forward, or either is zero, the cross
            // product normalizes to zero and the 0.5 test catches it; the method then falls back
            // to the shortest arc from forward.
            Vector3 r = Vector3.Cross(upwards, f).normalized;
            if (r.sqrMagnitude < 0.5f)
            {
                return FromToRotation(Vector3.forward, f);
            }
            // Rebuilding u from f and r makes r, u, f orthonormal. They are the columns of the
            // rotation matrix that is converted below.
            Vector3 u = Vector3.Cross(f, r);
            // t is the matrix trace. Each branch divides by the largest of the trace and the
            // diagonal terms, so s stays well away from zero. For forward (0,0,1) and up (0,1,0):
            // r = (1,0,0), u = (0,1,0), t = 3, s = 4, giving identity.
            float t = r.x + u.y + f.z;
            float s;
            if (t > 0f)
            {
                s = (float)Math.Sqrt(t + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z)
            {
                s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            s = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
        }

        public Vector3 eulerAngles
        {
            get
            {
                // m12 is the matrix term −sin(x) for Unity's Z-X-Y order, so x comes from
                // Asin(−m12).
                float m12 = 2f * (y * z - w * x);
                float ex;
                float ey;
                float ez = 0f;
                if (Math.Abs(m12) < 0.999999f)
                {
                    ex = (float)Math.Asin(-m12);
                    ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
                    ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
                }
                else
                {
                    ex = (float)Math.Asin(Math.Clamp(-m12, -1f, 1f));
                    ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
                }
                return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
            }
        }

        private static float Wrap(float radians)
        {
            // % keeps the sign, so negative angles are moved up by 360 into [0, 360). For example,
            // −π/2 becomes −90 and then 270.
            float d = radians * Mathf.Rad2Deg % 360f;
            return d < 0f ? d + 360f : d;
        }

        /// <summary>
        /// Hamilton product. When the result rotates a vector, b is applied first and then a.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // Rotates with v + w·t + q×t, where t = 2(q×v). This assumes a unit quaternion.
            // AngleAxis(90, up) * (1,0,0): t = (0,0,−1.414), w·t = (0,0,−1), q×t = (−1,0,0), so
            // the result is (0,0,−1).
            Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = Vector3.Cross(q, point) * 2f;
            return point + t * rotation.w + Vector3.Cross(q, t);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Alpha defaults to fully opaque.
        /// </summary>
        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
        {
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Vector2 position => new Vector2(x, y);
        public Vector2 size => new Vector2(width, height);
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // The direction is stored normalized, so hit distances from the colliders are in world
            // units. A zero direction stays zero.
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        /// <summary>
        /// Math.Round rounds halves to even by default, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        // Max exclusive; from (max, min] when max < min, as in Unity.
        public static int Range(int min, int max)
        {
            // For example, Range(5, 2) is 5 − Next(0, 3), which gives 5, 4 or 3. Range(4, 4)
            // returns 4.
            return min <= max ? System.Random.Shared.Next(min, max) : min - System.Random.Shared.Next(0, min - max);
        }

        // Both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * (System.Random.Shared.Next(16777217) / 16777216f);
    }
}
