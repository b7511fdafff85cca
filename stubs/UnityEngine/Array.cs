// A plain stand-in for UnityScript's Array, not Unity's code: only what the scripts call.
using System.Collections.Generic;

namespace UnityScript.Lang {

public class Array {
	List<object> items = new List<object>();

	public int length { get { return items.Count; } }
	public int Count { get { return items.Count; } }
	public object this[int index] { get { return items[index]; } }

	public void push(object item) {
		items.Add(item);
	}

	public object pop() {
		object last = items[items.Count - 1];
		items.RemoveAt(items.Count - 1);
		return last;
	}

	public void clear() {
		items.Clear();
	}
}

}
