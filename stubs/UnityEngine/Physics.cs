// A plain stand-in for the Unity engine: sphere colliders and the casts that the scripts make.
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		/// <summary>
		/// Every collider here is a sphere of this radius around its object's position; Unity's
		/// base Collider has no radius.
		/// </summary>
		public float radius = 0.5f;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new() { value = value };
	}

	public static class Physics
	{
		static Collider[] Live(int layerMask) => GameObject.all.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
			.SelectMany(g => g.components.OfType<Collider>()).ToArray();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
			SphereCast(ray.origin, 0f, ray.direction, out hitInfo, maxDistance, layerMask);

		/// <summary>The nearest collider that the swept sphere touches, leaving out those it starts
		/// inside.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
			float maxDistance, int layerMask)
		{
			hitInfo = default;
			float best = maxDistance;
			direction = direction.normalized;
			foreach (Collider c in Live(layerMask))
			{
				Vector3 center = c.transform.position, oc = origin - center;
				float r = c.radius + radius, b = Vector3.Dot(oc, direction), rest = Vector3.Dot(oc, oc) - r * r;
				float t = -b - System.MathF.Sqrt(b * b - rest);
				if (rest >= 0f && t >= 0f && t <= best)
				{
					best = t;
					hitInfo.collider = c;
					hitInfo.point = center + (origin + direction * t - center) * (c.radius / r);
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
			Live(layerMask).Where(c =>
			{
				Vector3 p = Quaternion.Inverse(orientation) * (c.transform.position - center);
				Vector3 q = new(System.Math.Clamp(p.x, -halfExtents.x, halfExtents.x),
					System.Math.Clamp(p.y, -halfExtents.y, halfExtents.y), System.Math.Clamp(p.z, -halfExtents.z, halfExtents.z));
				return (p - q).magnitude <= c.radius;
			}).ToArray();
	}
}
