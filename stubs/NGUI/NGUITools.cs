// Stands in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	/// <summary>The component T on the object or on the nearest parent that has one (a search: a
	/// placeholder on the way is not given one).</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] comps = t.gameObject.GetComponents<T>();
			if (comps.Length > 0) return comps[0];
		}
		return null;
	}
}
