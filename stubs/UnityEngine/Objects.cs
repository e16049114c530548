// Stand-in for Unity's object model (UnityEngine): objects, game objects, components and behaviours,
// only the members that the game's scripts call. Engine.cs runs them the way Unity's player loop does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;

		public static Object Instantiate(Object original) {
			// Only GameObjects can be copied here, unlike Unity, whose Instantiate also copies a
			// component along with its object.
			return ((GameObject)original).Copy();
		}

		public static void Destroy(Object obj) {
			Engine.Destroy((GameObject)obj);
		}

		// The components of type T on every object active in the hierarchy
		public static T[] FindObjectsOfType<T>() where T : Component {
			return Engine.mObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.mComponents.OfType<T>()).ToArray();
		}

		public override string ToString() {
			// Gives just the name, unlike Unity, which appends the type in brackets.
			return name;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mDestroyed;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			mComponents.Add(transform);
			Engine.mObjects.Add(this);
		}

		public Transform transform { get; private set; }

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy {
			get { return mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public Collider2D collider2D {
			get { return GetComponent<Collider2D>(); }
		}

		public void SetActive(bool value) {
			Engine.ChangeActivity(() => mActiveSelf = value);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			Attach(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return mComponents.OfType<T>().FirstOrDefault();
		}

		// Calls the method of that name on every behaviour of this object, private ones included
		public void SendMessage(string methodName, object value) {
			if (activeInHierarchy) {
				foreach (MonoBehaviour behaviour in mComponents.OfType<MonoBehaviour>().ToArray()) {
					Engine.Call(behaviour, methodName, value);
				}
			}
		}

		internal void Attach(Component component) {
			component.gameObject = this;
			Engine.ChangeActivity(() => mComponents.Add(component));
		}

		// A copy of this object with copies of its components, at this object's position, with no parent
		internal GameObject Copy() {
			// Children are not copied, unlike Unity, which clones the whole hierarchy under the
			// object.
			GameObject copy = new GameObject(name + "(Clone)");
			copy.tag = tag;
			copy.mActiveSelf = mActiveSelf;
			copy.transform.localPosition = transform.position;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in mComponents) {
				if (!(component is Transform)) {
					copy.Attach(component.Copy());
				}
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		public Collider2D collider2D {
			get { return gameObject.collider2D; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy() {
			// Fields keep pointing at the original's objects, unlike Unity, which points
			// references within the cloned hierarchy at the clones.
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		bool mEnabled = true;

		public bool enabled {
			get { return mEnabled; }
			set { Engine.ChangeActivity(() => mEnabled = value); }
		}

		internal bool isActiveAndEnabled {
			get { return mEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool mStarted;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine, null);
		}

		public void StartCoroutine(string methodName) {
			Engine.StartCoroutine(this, (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) {
			Engine.StopCoroutines(this, methodName);
		}

		public static void print(object message) {
			Debug.Log(message);
		}

		internal override Component Copy() {
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.mStarted = false;
			return copy;
		}
	}

	// World position = parent's world position + localPosition; rotation and scale are the renderer's business
	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 localEulerAngles;
		internal List<Transform> mChildren = new List<Transform>();
		Transform mParent;

		public Vector3 position {
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		// Re-parenting keeps the world position
		public Transform parent {
			get { return mParent; }
			set {
				Vector3 worldPosition = position;
				Engine.ChangeActivity(() => {
					if (mParent != null)
						mParent.mChildren.Remove(this);
					mParent = value;
					if (value != null)
						value.mChildren.Add(this);
				});
				position = worldPosition;
			}
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
		}

		public Transform Find(string name) {
			// Matches direct children by name only, unlike Unity, which also takes a path such as
			// "a/b".
			return mChildren.FirstOrDefault(child => child.gameObject.name == name);
		}
	}
}
