// Stand-in of the Unity engine (the host). Plain: only what the game's files call, with
// orthographic camera maths; nothing is drawn.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public Vector3(float x, float y, float z = 0f)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public class Object
	{
		public string name;

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null);
		}
	}

	/// <summary>Position is the parent's position plus localPosition; rotation and scale do not move children.</summary>
	public class Transform
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
	}

	/// <summary>Carries the one component it was made for; scenes are not written, so no other.</summary>
	public class GameObject : Object
	{
		private readonly Component myComponent;

		public GameObject(Component component)
		{
			myComponent = component;
		}

		public T GetComponent<T>() where T : class
		{
			return myComponent as T;
		}
	}

	public class Component : Object
	{
		public readonly Transform transform = new Transform();
		public readonly GameObject gameObject;

		public Component()
		{
			gameObject = new GameObject(this);
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Collider : Component
	{
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
	}

	/// <summary>An orthographic camera looking at its x and y position.</summary>
	public class Camera : Component
	{
		public static Camera main = new Camera();
		public float orthographicSize = 5f;

		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 screenPoint)
		{
			float x = transform.position.x + (screenPoint.x / Screen.width * 2 - 1) * orthographicSize * aspect;
			float y = transform.position.y + (screenPoint.y / Screen.height * 2 - 1) * orthographicSize;
			return new Vector3(x, y, screenPoint.z);
		}
	}
}
