// Stand-in for UnityEngine.Screen, Camera and GeometryUtility: real orthographic and perspective projection from the camera's transform and the Screen size (1024x768 unless the host sets it); draws nothing.
using System;
using System.Linq;

namespace UnityEngine
{
	public static partial class Screen
	{
		// The host sets the size of the screen it stands for.
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public partial class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
		}

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public float aspect
		{
			get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; }
		}

		public void Render()
		{
		}

		// Half the view's height at a distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z), halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfWidth, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z), halfWidth = halfHeight * aspect;
			return new Vector3(local.x / halfWidth * 0.5f + 0.5f, local.y / halfHeight * 0.5f + 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 viewport = WorldToViewportPoint(position);
			return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
		}

		// From the near plane into the view: straight ahead when orthographic, away from the eye in perspective.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		// The view's corner at a distance: x and y are -1 or 1.
		internal Vector3 Corner(float x, float y, float distance)
		{
			return ViewportToWorldPoint(new Vector3((x + 1f) * 0.5f, (y + 1f) * 0.5f, distance));
		}
	}

	public static partial class GeometryUtility
	{
		// The six planes of the camera's view (left, right, bottom, top, near, far), their normals pointing inward.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			float near = camera.nearClipPlane, far = camera.farClipPlane;
			Vector3 forward = camera.transform.rotation * Vector3.forward;
			Vector3 nbl = camera.Corner(-1f, -1f, near), ntr = camera.Corner(1f, 1f, near);
			Vector3 fbl = camera.Corner(-1f, -1f, far), ftr = camera.Corner(1f, 1f, far);
			Vector3 ntl = camera.Corner(-1f, 1f, near), nbr = camera.Corner(1f, -1f, near);
			Vector3 ftl = camera.Corner(-1f, 1f, far), fbr = camera.Corner(1f, -1f, far);
			return new[]
			{
				Through(nbl, fbl, ntl, ntr),
				Through(ntr, ftr, nbr, nbl),
				Through(nbl, nbr, fbl, ntl),
				Through(ntl, ftl, ntr, nbl),
				new Plane(forward, camera.transform.position + forward * near),
				new Plane(-forward, camera.transform.position + forward * far)
			};
		}

		// The plane through three points, its normal turned toward the inside point.
		static Plane Through(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
		{
			Vector3 normal = Vector3.Cross(b - a, c - a);
			if (Vector3.Dot(normal, inside - a) < 0f)
			{
				normal = -normal;
			}
			return new Plane(normal, a);
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal, c = bounds.center, e = bounds.extents;
				float reach = Math.Abs(n.x) * e.x + Math.Abs(n.y) * e.y + Math.Abs(n.z) * e.z;
				if (plane.GetDistanceToPoint(c) + reach < 0f)
				{
					return false;
				}
			}
			return true;
		}
	}
}
