// Stand-in for Unity's vector math (UnityEngine), not Unity itself: left-handed, y up, angles in
// degrees, Euler angles applied z, then x, then y. The arithmetic is handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 right => new(1, 0, 0);

        internal N.Vector3 numerics => new(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new(v.X, v.Y, v.Z);

        public Vector3 normalized
        {
            get { var length = Magnitude(this); return length > 1e-5f ? this / length : zero; }
        }
        public static float Magnitude(Vector3 vector) => vector.numerics.Length();
        public static Vector3 Scale(Vector3 a, Vector3 b) => From(a.numerics * b.numerics);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var toTarget = target - current;
            var distance = Magnitude(toTarget);
            return distance <= maxDistanceDelta || distance == 0 ? target : current + toTarget / distance * maxDistanceDelta;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.numerics + b.numerics);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.numerics - b.numerics);
        public static Vector3 operator *(Vector3 a, float d) => From(a.numerics * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => From(a.numerics / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).numerics.LengthSquared() < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        const float Deg2Rad = MathF.PI / 180;
        N.Quaternion q;
        Quaternion(N.Quaternion q) => this.q = q;

        public static Quaternion identity => new(N.Quaternion.Identity);

        // System.Numerics applies roll (z), then pitch (x), then yaw (y), as Unity does.
        public static Quaternion Euler(float x, float y, float z) =>
            new(N.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                var f = this * Vector3.forward;
                return new Vector3(Wrap(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Wrap(MathF.Atan2(f.x, f.z)),
                                   Wrap(MathF.Atan2((this * Vector3.right).y, (this * Vector3.up).y)));
            }
        }
        static float Wrap(float radians) => (radians / Deg2Rad % 360 + 360) % 360;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.numerics, rotation.q));

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            var angle = 2 * MathF.Acos(MathF.Min(MathF.Abs(N.Quaternion.Dot(from.q, to.q)), 1)) / Deg2Rad;
            return angle == 0 ? to : Slerp(from, to, maxDegreesDelta / angle);
        }

        /// <summary>Up is Vector3.up; a zero forward gives identity.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            var length = Vector3.Magnitude(forward);
            return length < 1e-6f ? identity : Euler(MathF.Asin(-forward.y / length) / Deg2Rad, MathF.Atan2(forward.x, forward.z) / Deg2Rad, 0);
        }

        internal static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.q));
    }

    public static class Mathf
    {
        public static float Abs(float f) => MathF.Abs(f);
        public static float DeltaAngle(float current, float target) => ((target - current) % 360 + 540) % 360 - 180;
    }
}
