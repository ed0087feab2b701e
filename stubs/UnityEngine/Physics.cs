// Stand-in for the engine's physics: rigidbodies that keep a velocity, trigger events between
// sphere colliders, and raycasts against spheres and mesh colliders. No gravity, no collision
// response: what the game's scripts rely on and no more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class MeshCollider : Collider
	{
		public Mesh mesh;
	}

	/// <summary>Mass 1: a force changes the velocity by force times the step.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public void AddForce(Vector3 force) { velocity += force * Engine.Step; }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }

		/// <summary>Pushes away from the point, less the farther off, nothing beyond the radius; the
		/// push is worked out from a point lowered by the upwards modifier.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 d = transform.position - explosionPosition;
			if (d.magnitude > explosionRadius)
				return;
			float falloff = explosionRadius > 0 ? 1 - d.magnitude / explosionRadius : 1;
			AddForce((d + Vector3.up * upwardsModifier).normalized * explosionForce * falloff);
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		Vector3 dir;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector2 textureCoord;
		public float distance;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Moves each rigidbody by its velocity, then sends OnTriggerEnter to both objects
		/// of each pair of spheres that has started to overlap, one of them with a rigidbody.</summary>
		internal static void Simulate()
		{
			GameObject[] live = Engine.Live().ToArray();
			foreach (Rigidbody r in live.SelectMany(g => g.components.OfType<Rigidbody>()).ToArray())
				r.transform.position += r.velocity * Time.deltaTime;
			SphereCollider[] spheres = live.SelectMany(g => g.components.OfType<SphereCollider>()).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (SphereCollider a in spheres.Where(s => s.GetComponent<Rigidbody>() != null))
				foreach (SphereCollider b in spheres.Where(s => s.gameObject != a.gameObject))
					if (Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius && !now.Contains((b, a)))
						now.Add((a, b));
			foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToArray()) {
				Engine.Send(a.gameObject, "OnTriggerEnter", b);
				Engine.Send(b.gameObject, "OnTriggerEnter", a);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, -1);
		}

		/// <summary>The nearest hit within the distance among the active colliders on the mask's layers.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject g in Engine.Live().Where(g => (layerMask & 1 << g.layer) != 0))
				foreach (Collider c in g.components.OfType<Collider>()) {
					SphereCollider s = c as SphereCollider;
					MeshCollider m = c as MeshCollider;
					if (s != null)
						HitSphere(ray, s.transform.position, s.radius, ref hitInfo);
					else if (m != null && m.mesh != null)
						HitMesh(ray, m.mesh, m.transform, ref hitInfo);
				}
			return hitInfo.distance <= distance;
		}

		static void HitSphere(Ray ray, Vector3 centre, float radius, ref RaycastHit hit)
		{
			Vector3 oc = ray.origin - centre;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - (Vector3.Dot(oc, oc) - radius * radius);
			if (disc < 0)
				return;
			float t = -b - (float)Math.Sqrt(disc);
			if (t >= 0 && t < hit.distance)
				hit = new RaycastHit { distance = t, point = ray.origin + ray.direction * t };
		}

		static void HitMesh(Ray ray, Mesh mesh, Transform trans, ref RaycastHit hit)
		{
			Vector3[] v = mesh.vertices.Select(p => trans.TransformPoint(p)).ToArray();
			int[] tri = mesh.triangles;
			for (int i = 0; i + 2 < tri.Length; i += 3) {
				// Moller-Trumbore: t along the ray, u and v across the triangle.
				Vector3 e1 = v[tri[i + 1]] - v[tri[i]], e2 = v[tri[i + 2]] - v[tri[i]];
				Vector3 p = Vector3.Cross(ray.direction, e2);
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-8f)
					continue;
				Vector3 s = ray.origin - v[tri[i]];
				float u = Vector3.Dot(s, p) / det;
				Vector3 q = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, q) / det;
				float t = Vector3.Dot(e2, q) / det;
				if (u < 0 || w < 0 || u + w > 1 || t < 0 || t >= hit.distance)
					continue;
				hit = new RaycastHit { distance = t, point = ray.origin + ray.direction * t };
				if (mesh.uv.Length == mesh.vertices.Length) {
					Vector2 a = mesh.uv[tri[i]], b = mesh.uv[tri[i + 1]], c = mesh.uv[tri[i + 2]];
					hit.textureCoord = new Vector2(a.x + (b.x - a.x) * u + (c.x - a.x) * w, a.y + (b.y - a.y) * u + (c.y - a.y) * w);
				}
			}
		}
	}
}
