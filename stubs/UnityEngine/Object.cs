// A plain stand-in for the Unity engine's scene objects, not Unity's code:
// only what the scripts call, and what the example and tests read back.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Object {
	public string name;
	bool destroyed;

	public static implicit operator bool(Object obj) {
		return (object) obj != null && !obj.destroyed;
	}

	/// <summary>
	/// Copies only the name plus (Clone), the tag and the position, with no components or children;
	/// Unity's Instantiate clones all components and the child hierarchy.
	/// </summary>
	public static Object Instantiate(Object original) {
		GameObject source = (GameObject) original;
		GameObject copy = new GameObject();
		copy.name = source.name + "(Clone)";
		copy.tag = source.tag;
		copy.transform.position = source.transform.position;
		return copy;
	}

	/// <summary>
	/// Destruction and a component's removal happen at once here; Unity delays them until the end
	/// of the current frame.
	/// </summary>
	public static void Destroy(Object obj) {
		obj.destroyed = true;
		Component component = obj as Component;
		if ((object) component != null)
			component.gameObject.components.Remove(component);
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }

	public Component GetComponent(Type type) {
		return gameObject.GetComponent(type);
	}
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
}

public class Collider : Component {
}

public class Material : Object {
}

public class GameObject : Object {
	public string tag;
	public Transform transform;
	public bool activeSelf = true;
	internal List<Component> components = new List<Component>();

	public GameObject() {
		transform = new Transform();
		transform.gameObject = this;
	}

	public Component AddComponent(Type type) {
		Component component = (Component) Activator.CreateInstance(type);
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	public Component GetComponent(Type type) {
		return components.Find(type.IsInstanceOfType);
	}

	public void SetActive(bool value) {
		activeSelf = value;
	}
}

public class Transform : Component {
	public Vector3 position;
	Transform parentTransform;
	List<Transform> children = new List<Transform>();

	public Transform parent {
		get { return parentTransform; }
		set {
			if ((object) parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = value;
			if ((object) value != null)
				value.children.Add(this);
		}
	}

	public int childCount { get { return children.Count; } }

	public Transform GetChild(int index) {
		return children[index];
	}
}

public class LineRenderer : Component {
	public Material material;
	public bool enabled = true;
	public float startWidth;
	public float endWidth;
	Vector3[] positions = new Vector3[0];

	public int positionCount { get { return positions.Length; } }

	public void SetWidth(float start, float end) {
		startWidth = start;
		endWidth = end;
	}

	public void SetVertexCount(int count) {
		System.Array.Resize(ref positions, count);
	}

	public void SetPosition(int index, Vector3 position) {
		positions[index] = position;
	}

	public Vector3 GetPosition(int index) {
		return positions[index];
	}
}

}
