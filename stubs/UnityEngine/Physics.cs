// Stand-in for the Unity engine: a falling, spinning body, sphere colliders, ray casts and the camera.
// Written from what the game's scripts and the example host call; it is not the engine itself.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	/// <summary>
	/// A body of unit mass and inertia. An impulse throws it; it falls back under gravity onto the
	/// spot it started from and comes to rest there, spinning while in the air.
	/// </summary>
	public class Rigidbody : Component
	{
		Vector3 velocity;
		Vector3 angularVelocity;
		Vector3 restingPlace;
		bool flying;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if(!flying)
				restingPlace = transform.position;
			flying = true;
			velocity = velocity + force;
		}

		public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity = angularVelocity + torque;

		internal void Step(float deltaTime)
		{
			if(!flying)
				return;
			float spin = angularVelocity.magnitude;
			if(spin > 0f)
				transform.rotation = Quaternion.AngleAxis(spin * deltaTime * 180f / (float)Math.PI, angularVelocity) * transform.rotation;
			velocity.y -= 9.81f * deltaTime;
			transform.position = transform.position + velocity * deltaTime;
			if(transform.position.y <= restingPlace.y)
			{
				transform.position = restingPlace;
				velocity = angularVelocity = Vector3.zero;
				flying = false;
			}
		}
	}

	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		/// <summary>The nearest collider of an active object on a layer in layerMask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach(SphereCollider sphere in Engine.Active<SphereCollider>())
			{
				if((layerMask & (1 << sphere.gameObject.layer)) == 0)
					continue;
				Vector3 toCentre = sphere.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float missBySquared = Vector3.Dot(toCentre, toCentre) - along * along;
				if(missBySquared > sphere.radius * sphere.radius)
					continue;
				float distance = along - (float)Math.Sqrt(sphere.radius * sphere.radius - missBySquared);
				if(distance >= 0f && distance <= hitInfo.distance)
					hitInfo = new RaycastHit { transform = sphere.transform, distance = distance };
			}
			return hitInfo.transform != null;
		}
	}

	public static class LayerMask
	{
		// Layers 0 to 7 are the engine's own; the project's user layers follow.
		static readonly string[] layers = { "Default", "", "", "", "", "", "", "", "Dice" };

		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
	}

	/// <summary>An orthographic camera on a screen of pixelWidth by pixelHeight pixels.</summary>
	public class Camera : Component
	{
		public float orthographicSize = 5f;
		public int pixelWidth = 640;
		public int pixelHeight = 480;

		public static Camera main => Engine.Active<Camera>().FirstOrDefault();

		public Ray ScreenPointToRay(Vector3 position)
		{
			float unitsPerPixel = orthographicSize * 2f / pixelHeight;
			Vector3 offset = new Vector3((position.x - pixelWidth / 2f) * unitsPerPixel, (position.y - pixelHeight / 2f) * unitsPerPixel, 0f);
			return new Ray(transform.position + transform.rotation * offset, transform.forward);
		}
	}
}
