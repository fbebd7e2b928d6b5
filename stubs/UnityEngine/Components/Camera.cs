// Stand-in for UnityEngine.Camera: draws nothing, but maps between world, viewport and screen points with a plain perspective (or orthographic) model from its transform, fieldOfView and the screen size, and keeps its command buffers and settings.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const string MainCameraTag = "MainCamera";

		readonly Dictionary<CameraEvent, List<CommandBuffer>> m_CommandBuffers = new Dictionary<CameraEvent, List<CommandBuffer>>();
		float m_Aspect = -1f;

		/// <summary>The first enabled camera on an active object tagged MainCamera, else the first
		/// enabled camera, else null.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var cam in FindObjectsOfType<Camera>())
				{
					if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy)
						continue;
					if (cam.gameObject.CompareTag(MainCameraTag))
						return cam;
					if (first == null)
						first = cam;
				}
				return first;
			}
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		/// <summary>Half the view's height in world units when orthographic.</summary>
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;

		public RenderTexture targetTexture { get; set; }

		public int pixelWidth { get { return targetTexture != null && targetTexture.width > 0 ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null && targetTexture.height > 0 ? targetTexture.height : Screen.height; } }

		/// <summary>Width over height: the pixel size's, unless set.</summary>
		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; }
			set { m_Aspect = value; }
		}

		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
		{
			List<CommandBuffer> list;
			if (!m_CommandBuffers.TryGetValue(evt, out list))
				m_CommandBuffers[evt] = list = new List<CommandBuffer>();
			list.Add(buffer);
		}

		public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer)
		{
			List<CommandBuffer> list;
			if (m_CommandBuffers.TryGetValue(evt, out list))
				list.RemoveAll(b => b == buffer);
		}

		// --- point mapping -------------------------------------------------------------

		float TanHalfFov { get { return System.MathF.Tan(fieldOfView * 0.5f * (System.MathF.PI / 180f)); } }

		/// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (orthographic)
			{
				return new Vector3(
					local.x / (2f * orthographicSize * aspect) + 0.5f,
					local.y / (2f * orthographicSize) + 0.5f,
					local.z);
			}
			float z = local.z;
			float d = Mathf.Abs(z) < 1e-6f ? 1e-6f : z;
			float tan = TanHalfFov;
			return new Vector3(
				local.x / (d * tan * aspect) * 0.5f + 0.5f,
				local.y / (d * tan) * 0.5f + 0.5f,
				z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		/// <summary>The world point at the viewport point, z world units in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return transform.position + transform.rotation * ViewportToLocal(position.x, position.y, position.z);
		}

		/// <summary>The world point at the screen point, z world units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		/// <summary>The ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			var rot = transform.rotation;
			var origin = transform.position + rot * ViewportToLocal(position.x, position.y, nearClipPlane);
			Vector3 direction;
			if (orthographic)
				direction = rot * Vector3.forward;
			else
				direction = rot * ViewportToLocal(position.x, position.y, 1f);
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		Vector3 ViewportToLocal(float vx, float vy, float z)
		{
			if (orthographic)
				return new Vector3((vx - 0.5f) * 2f * orthographicSize * aspect, (vy - 0.5f) * 2f * orthographicSize, z);
			float tan = TanHalfFov;
			return new Vector3((vx - 0.5f) * 2f * tan * aspect * z, (vy - 0.5f) * 2f * tan * z, z);
		}
	}
}
