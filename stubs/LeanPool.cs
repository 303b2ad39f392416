// Working replacement for the LeanPool library: a pool of clones of one prefab. FastSpawn reuses a
// despawned clone or makes a new one; FastDespawn hands a clone back after a delay.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
	public class LeanPool : MonoBehaviour
	{
		public GameObject Prefab;
		private List<GameObject> m_despawned = new List<GameObject>();

		public GameObject FastSpawn(Vector3 position, Quaternion rotation, Transform parent = null)
		{
			m_despawned.RemoveAll(clone => !clone);
			GameObject spawned;
			if (m_despawned.Count > 0)
			{
				spawned = m_despawned[m_despawned.Count - 1];
				m_despawned.RemoveAt(m_despawned.Count - 1);
			}
			else
			{
				spawned = Instantiate(Prefab);
			}
			spawned.transform.parent = parent;
			spawned.transform.position = position;
			spawned.SetActive(true);
			return spawned;
		}

		public void FastDespawn(GameObject clone, float delay = 0f)
		{
			LeanTween.delayedCall(delay, delegate() {
				if (!clone || m_despawned.Contains(clone)) return;
				clone.SetActive(false);
				m_despawned.Add(clone);
			});
		}
	}
}
