using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of one prefab, kept inactive under this object until asked for, so effects do
/// not instantiate while they play. Unless the size is fixed, an empty pool makes a new copy.
/// </summary>
public class VelrilixObjectPool : MonoBehaviour
{
	private GameObject m_prefab;
	private bool m_fixedSize;
	private Stack<GameObject> m_pooled = new Stack<GameObject>();

	public void Initialize(string prefabPath, int count, bool fixedSize)
	{
		m_prefab = Resources.Load<GameObject>(prefabPath);
		m_fixedSize = fixedSize;
		if (m_prefab == null)
		{
			Debug.LogError("VelrilixObjectPool: couldn't load prefab " + prefabPath);
			return;
		}
		for (int i = 0; i < count; i++)
		{
			DestroyObject(Instantiate(m_prefab));
		}
	}

	/// <summary>
	/// Returns an active object, or null when a fixed-size pool is empty.
	/// </summary>
	public GameObject GetObject()
	{
		GameObject obj;
		if (m_pooled.Count > 0)
		{
			obj = m_pooled.Pop();
		}
		else if (!m_fixedSize && m_prefab != null)
		{
			obj = Instantiate(m_prefab);
		}
		else
		{
			return null;
		}
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Takes the object back: it is deactivated and kept under the pool for the next GetObject.
	/// </summary>
	public void DestroyObject(GameObject obj)
	{
		obj.SetActive(false);
		obj.transform.SetParent(transform, false);
		m_pooled.Push(obj);
	}
}
