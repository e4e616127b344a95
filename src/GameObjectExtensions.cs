/*
 * GameObject helpers for 2D raycasts with debug drawing, name searches through a hierarchy,
 * recursive layer assignment, and listing or destroying direct children.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtensions {

	private const float RayDisplayTime = 0.2f;

	public static RaycastHit2D RaycastAndDraw(this GameObject self, float plusX, float plusY, Vector2 direction, float maxDistance, int layerMask)
	{
		// The ray starts at the object's position shifted by plusX and plusY. For example, an
		// object at (1, 2) with plusX 0.5 casts from (1.5, 2).
		Vector2 castPos = self.transform.position;

		castPos.x = castPos.x + plusX;
		castPos.y = castPos.y + plusY;

		var ret = Physics2D.Raycast(castPos, direction, maxDistance, layerMask);
		
		// A hit draws a blue line that stops at the hit point. A miss draws a green line at full
		// maxDistance length. Both stay visible in the Scene view for RayDisplayTime seconds.
		if (ret.collider)
		{
			Debug.DrawRay(castPos, (ret.point - castPos), Color.blue, RayDisplayTime);
		}
		else
		{
			Debug.DrawRay(castPos, direction * maxDistance, Color.green, RayDisplayTime);
		}

		return ret;
	}

	public static GameObject FindDeep(this GameObject self, string name, bool includeInactive = false)
	{
		// GetComponentsInChildren includes self, so self can be returned when its own name
		// matches. The first match in that search order wins.
		var transforms = self.GetComponentsInChildren<Transform>(includeInactive);

		foreach (var t in transforms)
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}

		return null;
	}

	public static List<GameObject> FindDeep_IndexOf(this GameObject self, string name, bool includeInactive = false)
	{
		var ret = new List<GameObject>();
		var transforms = self.GetComponentsInChildren<Transform>(includeInactive);

		foreach (var t in transforms)
		{
			// This is a substring match, not an exact one. An empty name matches every object,
			// because IndexOf("") returns 0.
			if (t.name.IndexOf(name) != -1)
			{
				ret.Add(t.gameObject);
			}
		}

		return ret;
	}

	/// <summary>
	/// 指定した GameObject 配下のすべてのオブジェクトの Layer を変更する
	/// </summary>
	/// <param name="self">Layer を変える GameObject</param>
	/// <param name="layer">設定する Layer</param>
	public static void SetLayer_DeepAll(this GameObject self, int layer)
	{
		// Enumerating a Transform visits every direct child, active or not, so inactive
		// descendants get the layer too.
		self.layer = layer;

		foreach (Transform n in self.transform)
		{
			SetLayer_DeepAll(n.gameObject, layer);
		}
	}

	/// <summary>
	///  子供のゲームオブジェクトを破壊させる
	/// </summary>
	public static void DestroyChildObject(this GameObject self)
	{
		// Object.Destroy is deferred until the end of the frame, so childCount and the child
		// indices stay stable while this loop runs.
		for (int i = 0; i < self.transform.childCount; i++)
		{
			Object.Destroy(self.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Only direct children are returned, in sibling order.
	/// </summary>
	public static Transform[] GetChildren(this GameObject parent)
	{
		Transform[] childList = new Transform[parent.transform.childCount];

		for (int i = 0; i < childList.Length; i++)
		{
			childList[i] = parent.transform.GetChild(i);
		}

		return childList;
	}

	public static void SetLayerChildrens(this GameObject self, int layer)
	{
		// This sets the same layer on self and every descendant, recursing depth-first.
		self.layer = layer;

		foreach (Transform child in self.transform)
		{
			SetLayerChildrens(child.gameObject, layer);
		}
	}
}
