// A plain stand-in for the Unity engine's vectors, Mathf, Random and Time, not Unity's code:
// only what the scripts call, and what the example and tests read back.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x;
	public float y;

	public Vector2(float x, float y) {
		this.x = x;
		this.y = y;
	}

	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
	public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

	public void Normalize() {
		float length = Distance(this, new Vector2(0, 0));
		this = length > 1e-5f ? this / length : new Vector2(0, 0);
	}

	public static float Distance(Vector2 a, Vector2 b) {
		return (float) Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
	}
}

public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

	public void Normalize() {
		float length = Distance(this, new Vector3(0, 0, 0));
		this = length > 1e-5f ? this * (1 / length) : new Vector3(0, 0, 0);
	}

	public static float Distance(Vector3 a, Vector3 b) {
		Vector3 d = a - b;
		return (float) Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
	}
}

public static class Mathf {
	public static int Max(int a, int b) {
		return a > b ? a : b;
	}
}

public static class Random {
	static System.Random generator = new System.Random();

	public static int Range(int min, int max) {
		return generator.Next(min, max);
	}

	/// <summary>
	/// NextDouble never reaches 1, so this stub never returns max; Unity's float Range can return
	/// max.
	/// </summary>
	public static float Range(float min, float max) {
		return min + (max - min) * value;
	}

	public static float value { get { return (float) generator.NextDouble(); } }

	public static Vector3 insideUnitSphere {
		get {
			Vector3 point;
			do {
				point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
			} while (Vector3.Distance(point, new Vector3(0, 0, 0)) > 1);
			return point;
		}
	}
}

public static class Time {
	/// <summary>
	/// A writable field that the example and tests set by hand; in Unity it is read-only and the
	/// engine sets it each frame.
	/// </summary>
	public static float deltaTime;
}

}
