// Stand-in for UnityEngine.Bounds: an axis-aligned box (center and half-size extents) with containment, growth, closest point and ray tests.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
	[Serializable]
	[JsonObject(MemberSerialization.Fields)]
	public struct Bounds : IEquatable<Bounds>
	{
		[JsonProperty("m_Center")]
		Vector3 m_Center;
		[JsonProperty("m_Extent")]
		Vector3 m_Extent;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extent = size * 0.5f;
		}

		public Vector3 center
		{
			get => m_Center;
			set => m_Center = value;
		}

		public Vector3 extents
		{
			get => m_Extent;
			set => m_Extent = value;
		}

		public Vector3 size
		{
			get => m_Extent * 2f;
			set => m_Extent = value * 0.5f;
		}

		public Vector3 min
		{
			get => m_Center - m_Extent;
			set => SetMinMax(value, max);
		}

		public Vector3 max
		{
			get => m_Center + m_Extent;
			set => SetMinMax(min, value);
		}

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extent = (max - min) * 0.5f;
			m_Center = min + m_Extent;
		}

		// True when the point lies inside or on the box.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x
				&& point.y >= lo.y && point.y <= hi.y
				&& point.z >= lo.z && point.z <= hi.z;
		}

		// Grows the box to include the point.
		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

		// Grows the box to include the other box.
		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		// Adds amount to the size on every axis (amount / 2 past each face).
		public void Expand(float amount)
		{
			amount *= 0.5f;
			m_Extent += new Vector3(amount, amount, amount);
		}

		public void Expand(Vector3 amount) => m_Extent += amount * 0.5f;

		public bool Intersects(Bounds bounds)
		{
			Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x
				&& aMin.y <= bMax.y && aMax.y >= bMin.y
				&& aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		// The point of the box nearest to point (point itself when inside).
		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return new Vector3(
				Mathf.Clamp(point.x, lo.x, hi.x),
				Mathf.Clamp(point.y, lo.y, hi.y),
				Mathf.Clamp(point.z, lo.z, hi.z));
		}

		public float SqrDistance(Vector3 point) => (ClosestPoint(point) - point).sqrMagnitude;

		public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

		// Slab test; distance is along the ray from its origin (0 when the origin is inside).
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12) {
					if (o[i] < lo[i] || o[i] > hi[i]) {
						distance = 0f;
						return false;
					}
				} else {
					double t1 = (lo[i] - o[i]) / d[i];
					double t2 = (hi[i] - o[i]) / d[i];
					if (t1 > t2) { double tmp = t1; t1 = t2; t2 = tmp; }
					if (t1 > tMin) tMin = t1;
					if (t2 < tMax) tMax = t2;
					if (tMin > tMax) {
						distance = 0f;
						return false;
					}
				}
			}
			if (tMax < 0.0) {
				distance = 0f;
				return false;
			}
			distance = (float)Math.Max(tMin, 0.0);
			return true;
		}

		public static bool operator ==(Bounds lhs, Bounds rhs) => lhs.center == rhs.center && lhs.extents == rhs.extents;
		public static bool operator !=(Bounds lhs, Bounds rhs) => !(lhs == rhs);

		public bool Equals(Bounds other) => m_Center.Equals(other.m_Center) && m_Extent.Equals(other.m_Extent);
		public override bool Equals(object other) => other is Bounds b && Equals(b);
		public override int GetHashCode() => m_Center.GetHashCode() ^ (m_Extent.GetHashCode() << 2);

		public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extent;
	}
}
