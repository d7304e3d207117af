// Stand-in of the Unity engine (not Unity): Camera — a plain orthographic projection around the camera's
// transform (rotation respected): orthographicSize is half the view height in world units, rect the viewport
// part of the screen; Camera.main is the first active camera tagged "MainCamera".
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] float size = 1f;
		[SerializeField] Rect viewRect = new Rect(0f, 0f, 1f, 1f);

		public float orthographicSize { get { return size; } set { size = value; } }
		public Rect rect { get { return viewRect; } set { viewRect = value; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.gameObjects)
				{
					if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					foreach (Component c in go.components)
					{
						Camera cam = c as Camera;
						if (cam != null && cam.enabled && !cam.destroyed)
							return cam;
					}
				}
				return null;
			}
		}

		float Aspect
		{
			get
			{
				float h = viewRect.height * Screen.height;
				return h == 0f ? 1f : viewRect.width * Screen.width / h;
			}
		}

		// x, y in 0..1 over the camera's rect; z the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2f * size * Aspect) + 0.5f, local.y / (2f * size) + 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3((viewRect.x + v.x * viewRect.width) * Screen.width, (viewRect.y + v.y * viewRect.height) * Screen.height, v.z);
		}

		// Starts on the camera's plane and runs along its forward axis.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float vx = viewRect.width == 0f ? 0f : (position.x / Screen.width - viewRect.x) / viewRect.width;
			float vy = viewRect.height == 0f ? 0f : (position.y / Screen.height - viewRect.y) / viewRect.height;
			Vector3 local = new Vector3((vx - 0.5f) * 2f * size * Aspect, (vy - 0.5f) * 2f * size, 0f);
			Quaternion rot = transform.rotation;
			return new Ray(transform.position + rot * local, rot * Vector3.forward);
		}
	}
}
