// Stands in for the engine's physics: colliders as boxes, Physics.OverlapSphere/Raycast and trigger contacts (OnTriggerEnter/Stay/Exit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal Bounds box;
		internal int cx, cz;
		internal bool InWorld => enabled && !destroyed && go.activeInHierarchy;
		public Bounds bounds => WorldBounds();

		// World box around a local box (center, size) under the transform's scale and rotation.
		internal Bounds BoxAround(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Vector3 e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			Quaternion q = t.rotation;
			Vector3 r = q * Vector3.right, u = q * Vector3.up, f = q * Vector3.forward;
			Vector3 ext = new Vector3(
				Math.Abs(r.x) * e.x + Math.Abs(u.x) * e.y + Math.Abs(f.x) * e.z,
				Math.Abs(r.y) * e.x + Math.Abs(u.y) * e.y + Math.Abs(f.y) * e.z,
				Math.Abs(r.z) * e.x + Math.Abs(u.z) * e.y + Math.Abs(f.z) * e.z);
			return new Bounds(t.TransformPoint(center), ext * 2);
		}
		internal virtual Bounds WorldBounds() => BoxAround(Vector3.zero, Vector3.one);

		internal bool Overlaps(Vector3 c, float r) => SqrDistance(box, c) < r * r;
		internal static float SqrDistance(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			float dx = Math.Max(Math.Max(lo.x - p.x, 0), p.x - hi.x), dy = Math.Max(Math.Max(lo.y - p.y, 0), p.y - hi.y), dz = Math.Max(Math.Max(lo.z - p.z, 0), p.z - hi.z);
			return dx * dx + dy * dy + dz * dz;
		}
		internal bool Touches(Collider o)
		{
			const float eps = 1e-4f;
			Vector3 a0 = box.min, a1 = box.max, b0 = o.box.min, b1 = o.box.max;
			return !(a0.x >= b1.x - eps || b0.x >= a1.x - eps || a0.y >= b1.y - eps || b0.y >= a1.y - eps || a0.z >= b1.z - eps || b0.z >= a1.z - eps);
		}
		internal bool Raycast(Ray ray, float max, out float dist, out int axis)
		{
			dist = 0; axis = -1;
			// Starting at 0, a ray whose origin lies inside the box hits it at distance 0, whereas
			// Unity does not report colliders that contain the ray's origin.
			float tmin = 0, tmax = max;
			Vector3 lo = box.min, hi = box.max;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < lo[i] || o > hi[i]) return false; continue; }
				float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			dist = tmin;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds WorldBounds() => BoxAround(center, size);
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point, normal;
		public float distance;
		// Where on the hit box face the ray landed, 0..1 across each of the face's two axes.
		public Vector2 textureCoord, textureCoord2;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public const int AllLayers = -1;
		public const int DefaultRaycastLayers = ~4;
		static Dictionary<long, (Collider a, Collider b)> contacts = new Dictionary<long, (Collider, Collider)>(), next = new Dictionary<long, (Collider, Collider)>();
		static readonly List<Collider> live = new List<Collider>();
		static readonly Dictionary<long, List<Collider>> cells = new Dictionary<long, List<Collider>>();

		static bool Pass(Collider c, int mask) => c.InWorld && (mask & (1 << c.go.layer)) != 0;

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var l = new List<Collider>();
			foreach (Collider c in Engine.colliders)
				if (Pass(c, layerMask))
				{
					// The test uses the axis-aligned box that encloses the collider, so a rotated
					// box reaches further at its corners than in Unity, which tests the collider's
					// real shape.
					c.box = c.WorldBounds();
					if (c.Overlaps(position, radius)) l.Add(c);
				}
			return l.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hit = default;
			float best = maxDistance;
			foreach (Collider c in Engine.colliders)
				if (Pass(c, layerMask))
				{
					c.box = c.WorldBounds();
					if (c.Raycast(ray, best, out float d, out int axis) && (hit.collider == null || d < best))
					{
						best = d;
						hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
						if (axis >= 0)
						{
							Vector3 n = Vector3.zero, rel = hit.point - c.box.min, size = c.box.size;
							n[axis] = -Math.Sign(ray.direction[axis]);
							int ua = axis == 0 ? 2 : 0, va = axis == 1 ? 2 : 1;
							hit.normal = n;
							// Unity fills textureCoord only for mesh colliders and gives zero
							// otherwise, while this stub reports where the hit lies across the box
							// face.
							hit.textureCoord = hit.textureCoord2 = new Vector2(size[ua] > 0 ? rel[ua] / size[ua] : 0, size[va] > 0 ? rel[va] / size[va] : 0);
						}
					}
				}
			return hit.collider != null;
		}

		// Once a frame: pairs of colliders in the world, at least one a trigger, that overlap; Enter when a pair starts, Stay while it lasts, Exit when it ends.
		// Pairs are found on a grid of 2-unit cells over x/z; a pair is tested only in the cell where both boxes' lowest cells meet.
		internal static void StepContacts()
		{
			live.Clear();
			foreach (var l in cells.Values) l.Clear();
			if (cells.Count > 8192) cells.Clear();
			foreach (Collider c in Engine.colliders)
				if (c.InWorld)
				{
					c.box = c.WorldBounds();
					Vector3 lo = c.box.min, hi = c.box.max;
					c.cx = Cell(lo.x); c.cz = Cell(lo.z);
					int cx1 = Math.Min(Cell(hi.x), c.cx + 64), cz1 = Math.Min(Cell(hi.z), c.cz + 64);
					live.Add(c);
					for (int x = c.cx; x <= cx1; x++)
						for (int z = c.cz; z <= cz1; z++)
						{
							long key = ((long)x << 32) ^ (uint)z;
							if (!cells.TryGetValue(key, out var list)) cells[key] = list = new List<Collider>();
							list.Add(c);
						}
				}
			next.Clear();
			var entered = new List<(Collider, Collider)>();
			foreach (var kv in cells)
			{
				List<Collider> l = kv.Value;
				if (l.Count < 2) continue;
				int x = (int)(kv.Key >> 32), z = (int)(uint)kv.Key;
				for (int i = 0; i < l.Count; i++)
				{
					Collider a = l[i];
					for (int j = i + 1; j < l.Count; j++)
					{
						Collider b = l[j];
						// No Rigidbody is needed for a trigger pair here, whereas Unity sends
						// trigger messages only when at least one of the two objects has one.
						if (!(a.isTrigger || b.isTrigger) || Math.Max(a.cx, b.cx) != x || Math.Max(a.cz, b.cz) != z || (object)a.go == b.go || !a.Touches(b)) continue;
						long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
						next[key] = (a, b);
						if (!contacts.ContainsKey(key)) entered.Add((a, b));
					}
				}
			}
			var exited = new List<(Collider, Collider)>();
			foreach (var kv in contacts)
				if (!next.ContainsKey(kv.Key) && kv.Value.a.InWorld && kv.Value.b.InWorld) exited.Add(kv.Value);
			(contacts, next) = (next, contacts);
			foreach (var (a, b) in entered) Send(a, b, 0);
			foreach (var kv in contacts) if (!entered.Contains(kv.Value)) Send(kv.Value.a, kv.Value.b, 1);
			foreach (var (a, b) in exited) Send(a, b, 2);
		}
		static int Cell(float v) => (int)Math.Floor(v * 0.5f);

		static void Send(Collider a, Collider b, int kind)
		{
			Message(a, b, kind);
			Message(b, a, kind);
		}
		static void Message(Collider to, Collider other, int kind)
		{
			if (to.destroyed || other.destroyed) return;
			foreach (Component c in to.go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					Engine.TypeInfo ti = Engine.Info(mb);
					Engine.Call(mb, kind == 0 ? ti.triggerEnter : kind == 1 ? ti.triggerStay : ti.triggerExit, other);
				}
		}

		internal static void ResetContacts() { contacts.Clear(); next.Clear(); live.Clear(); cells.Clear(); }
	}
}
