/*
 * Extension methods that give GameObject, Button, Image and Transform short calls for
 * RectTransform layout (world, local and anchored position, anchors, pivot, size, parent, sibling
 * order), Image sprites, activation, tag search and destroying children. The layout and sprite
 * accessors look the component up with GetComponent on every call and cache nothing, so the target
 * must carry a RectTransform or Image or the call fails. Where a name has both forms, the one
 * without arguments reads and the ones with arguments write. The card drag handlers use these to
 * save, move and restore card positions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Com.Selreria.Casino.Support {

	public static class SelreriaChain {

		public static RectTransform rectTransform(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>();
		}

		public static RectTransform rectTransform(this Button obj)
		{
			return obj.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Writes the world-space position, the same RectTransform.position that the parameterless
		/// overload reads, not the anchored position.
		/// </summary>
		public static void position(this GameObject obj, Vector3 v3)
		{
			obj.GetComponent<RectTransform>().position = v3;
		}

		public static void position(this GameObject obj, float x, float y, float z)
		{
			obj.GetComponent<RectTransform>().position = new Vector3(x, y, z);
		}

		public static Vector3 position(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().position;
		}

		/// <summary>
		/// Without the flag, Unity keeps the world position, so local position and scale are
		/// recomputed under the new parent; pass false to keep the local values instead.
		/// </summary>
		public static void SetParent(this GameObject obj, Transform parent)
		{
			obj.GetComponent<RectTransform>().SetParent(parent);
		}

		public static void SetParent(this GameObject obj, GameObject parent)
		{
			obj.GetComponent<RectTransform>().SetParent(parent.transform);
		}

		public static void SetParent(this GameObject obj, GameObject parent, bool worldPositionStays)
		{
			obj.GetComponent<RectTransform>().SetParent(parent.transform, worldPositionStays);
		}

		public static void SetParent(this GameObject obj, Transform parent, bool worldPositionStays)
		{
			obj.GetComponent<RectTransform>().SetParent(parent, worldPositionStays);
		}

		public static void localScale(this GameObject obj, Vector3 v3)
		{
			obj.GetComponent<RectTransform>().localScale = v3;
		}

		public static Vector3 localScale(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().localScale;
		}

		public static Vector3 localPosition(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().localPosition;
		}

		public static void localPosition(this GameObject obj, Vector3 v3)
		{
			obj.GetComponent<RectTransform>().localPosition = v3;
		}

		public static void localPosition(this GameObject obj, float x, float y, float z)
		{
			obj.GetComponent<RectTransform>().localPosition = new Vector3(x, y, z);
		}

		public static Vector2 anchoredPosition(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().anchoredPosition;
		}

		/// <summary>
		/// Writes anchoredPosition3D with z forced to 0, so anchoredPosition(go, 10, 20) leaves the
		/// object at (10, 20, 0) even if it had z = 5. The Vector2 overload below does the same,
		/// while the Button overload writes the 2D property and keeps z.
		/// </summary>
		public static void anchoredPosition(this GameObject obj, float x, float y)
		{
			obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(x, y, 0f);
		}

		public static void anchoredPosition(this GameObject obj, Vector2 v2)
		{
			obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(v2.x, v2.y, 0f);
		}

		public static void anchoredPosition(this GameObject obj, float x, float y, float z)
		{
			obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(x, y, z);
		}

		public static void anchoredPosition(this GameObject obj, Vector3 v3)
		{
			obj.GetComponent<RectTransform>().anchoredPosition3D = v3;
		}

		public static Vector2 anchoredPosition(this Button obj)
		{
			return obj.GetComponent<RectTransform>().anchoredPosition;
		}

		public static void anchoredPosition(this Button obj, Vector2 v2)
		{
			obj.GetComponent<RectTransform>().anchoredPosition = v2;
		}

		public static Vector2 sizeDelta(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().sizeDelta;
		}

		public static Vector2 sizeDelta(this Button obj)
		{
			return obj.gameObject.GetComponent<RectTransform>().sizeDelta;
		}

		public static void sizeDelta(this GameObject obj, Vector2 v2)
		{
			obj.GetComponent<RectTransform>().sizeDelta = v2;
		}

		public static void sizeDelta(this GameObject obj, float x, float y)
		{
			obj.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
		}

		public static void anchorMax(this GameObject obj, Vector2 v2)
		{
			obj.GetComponent<RectTransform>().anchorMax = v2;
		}

		public static Vector2 anchorMax(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().anchorMax;
		}

		public static void anchorMin(this GameObject obj, Vector2 v2)
		{
			obj.GetComponent<RectTransform>().anchorMin = v2;
		}

		public static Vector2 anchorMin(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().anchorMin;
		}

		public static void pivot(this GameObject obj, Vector2 v2)
		{
			obj.GetComponent<RectTransform>().pivot = v2;
		}

		public static Vector2 pivot(this GameObject obj)
		{
			return obj.GetComponent<RectTransform>().pivot;
		}

		public static RectTransform rectTransform(this Image obj)
		{
			return obj.gameObject.GetComponent<RectTransform>();
		}

		public static Image GetImage(this GameObject obj)
		{
			return obj.GetComponent<Image>();
		}

		/// <summary>
		/// Under a UI canvas, a higher sibling index is drawn later, so on top of lower siblings.
		/// </summary>
		public static void SetSiblingIndex(this GameObject obj, int idx)
		{
			obj.gameObject.GetComponent<RectTransform>().SetSiblingIndex(idx);
		}

		public static void SetSiblingIndex(this Button obj, int idx)
		{
			obj.gameObject.GetComponent<RectTransform>().SetSiblingIndex(idx);
		}

		public static Sprite sprite(this GameObject obj)
		{
			return obj.GetComponent<Image>().sprite;
		}

		public static Sprite sprite(this Button obj)
		{
			return obj.GetComponent<Image>().sprite;
		}

		public static void sprite(this GameObject obj, Sprite sprite)
		{
			obj.GetComponent<Image>().sprite = sprite;
		}

		public static void sprite(this Button obj, Sprite sprite)
		{
			obj.GetComponent<Image>().sprite = sprite;
		}

		/// <summary>
		/// GetComponentsInChildren returns obj's own transform plus active descendants at every
		/// depth. The name check keeps obj itself alive, and also keeps any descendant that shares
		/// obj's name. Destroy is deferred to the end of the frame, so the children are still
		/// present until then.
		/// </summary>
		public static void Clear(this GameObject obj)
		{
			Transform[] children = obj.GetComponentsInChildren<Transform>();
			foreach(Transform child in children){
				if(child.gameObject.name == obj.name){
					continue;
				}
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		/// <summary>
		/// Walks the same list as the GameObject overload, but destroys at once with
		/// DestroyImmediate. Destroying a parent also takes its descendants, so later array entries
		/// can already be destroyed, and reading their gameObject throws. The try/catch skips such
		/// entries instead of aborting the loop.
		/// </summary>
		public static void Clear(this Transform obj)
		{
			Transform[] children = obj.GetComponentsInChildren<Transform>();
			foreach(Transform child in children){
				try{
					if(child.gameObject.name == obj.name){
						continue;
					}
				}catch(System.Exception){
					continue;
				}
				UnityEngine.Object.DestroyImmediate(child.gameObject);
			}
		}

		/// <summary>
		/// Destroys every element at once, together with its children; the array keeps holding the
		/// destroyed references afterwards.
		/// </summary>
		public static void Destory(this GameObject[] list)
		{
			foreach(GameObject item in list){
				UnityEngine.Object.DestroyImmediate(item);
			}
		}

		/// <summary>
		/// Destroys each button's whole GameObject, not just the Button component.
		/// </summary>
		public static void Destory(this Button[] list)
		{
			foreach(Button item in list){
				UnityEngine.Object.DestroyImmediate(item.gameObject);
			}
		}

		/// <summary>
		/// Precondition: a child with this name exists, because the found transform's gameObject is
		/// used without a check.
		/// </summary>
		public static void Clear(this GameObject obj, string name)
		{
			UnityEngine.Object.DestroyImmediate(FindChild(obj, name).gameObject);
		}

		public static void Clear(this Transform obj, string name)
		{
			UnityEngine.Object.DestroyImmediate(obj.FindChild(name).gameObject);
		}

		/// <summary>
		/// Returns null when obj itself is null; otherwise the result of Transform.FindChild on
		/// obj's transform.
		/// </summary>
		public static Transform FindChild(this GameObject obj, string name)
		{
			if(obj == null){
				return null;
			}
			return obj.transform.FindChild(name);
		}

		public static void SetActive(this Transform obj, bool isEnabled)
		{
			obj.gameObject.SetActive(isEnabled);
		}

		public static void SetActive(this Button obj, bool isEnabled)
		{
			obj.gameObject.SetActive(isEnabled);
		}

		/// <summary>
		/// The search covers obj itself and its active descendants at any depth, compares tags as
		/// exact strings, and returns an empty array when nothing matches.
		/// </summary>
		public static GameObject[] findGameObjectsWithTag(this GameObject obj, string tag)
		{
			List<GameObject> found = new List<GameObject>();
			Transform[] children = obj.GetComponentsInChildren<Transform>();
			foreach(Transform child in children){
				if(child.gameObject.tag == tag){
					found.Add(child.gameObject);
				}
			}
			return found.ToArray();
		}
	}
}
