// Stand-in for the hand-tracking device's C# SDK: a small 3D vector in millimetres.
using System;
using System.Globalization;

namespace Leap {
	public class Vector {
		public float x;
		public float y;
		public float z;

		public Vector() {
		}

		public Vector(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector Zero {
			get { return new Vector(0, 0, 0); }
		}

		public float Magnitude {
			get { return (float)Math.Sqrt(this.x * this.x + this.y * this.y + this.z * this.z); }
		}

		public float DistanceTo(Vector other) {
			return (this - other).Magnitude;
		}

		// Angle in radians; 0 when either vector has zero length.
		public float AngleTo(Vector other) {
			float m = this.Magnitude * other.Magnitude;
			if (m == 0) return 0;
			double cos = (this.x * other.x + this.y * other.y + this.z * other.z) / m;
			return (float)Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos)));
		}

		public static Vector operator -(Vector a, Vector b) {
			return new Vector(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector operator *(Vector a, float s) {
			return new Vector(a.x * s, a.y * s, a.z * s);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", this.x, this.y, this.z);
		}
	}
}
