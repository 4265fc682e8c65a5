// Stand-in for Unity's engine: Camera. Draws nothing; maps screen points into the world.
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public RenderTexture targetTexture;

		public static Camera main
		{
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.camera).FirstOrDefault(c => c != null && c.enabled); }
		}
		public static Camera mainCamera { get { return main; } }

		float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Unlike Unity, whose rays start on the near clip plane, these start in the camera's
		/// plane, and the viewport rect is ignored.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (position.x / Screen.width) * 2f - 1f, y = (position.y / Screen.height) * 2f - 1f;
			if (orthographic)
			{
				Vector3 origin = transform.position + transform.right * (x * orthographicSize * aspect) + transform.up * (y * orthographicSize);
				return new Ray(origin, transform.forward);
			}
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Ray(transform.position, transform.forward + transform.right * (x * h * aspect) + transform.up * (y * h));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Ray ray = ScreenPointToRay(position);
			return orthographic ? ray.origin + ray.direction * position.z : ray.origin + ray.direction * (position.z / Vector3.Dot(ray.direction, transform.forward));
		}
	}
}
