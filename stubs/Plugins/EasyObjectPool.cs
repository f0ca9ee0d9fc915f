// Stand-in for the MarchingBytes EasyObjectPool asset (named pools of inactive copies, filled by the scene).
using System.Collections.Generic;
using UnityEngine;

namespace MarchingBytes
{
    [System.Serializable]
    public class PoolInfo
    {
        public string poolName;
        public GameObject prefab;
        public int poolSize;
        public bool fixedSize;
    }

    public class EasyObjectPool : MonoBehaviour
    {
        public static EasyObjectPool instance;
        public PoolInfo[] poolInfo;

        private Dictionary<string, PoolInfo> infos = new Dictionary<string, PoolInfo>();
        private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
        // which pool each copy belongs to
        private Dictionary<GameObject, string> owners = new Dictionary<GameObject, string>();

        void Awake()
        {
            instance = this;
            foreach (PoolInfo info in poolInfo)
            {
                infos[info.poolName] = info;
                pools[info.poolName] = new List<GameObject>();
                for (int i = 0; i < info.poolSize; i++)
                {
                    pools[info.poolName].Add(NewCopy(info));
                }
            }
        }

        // an inactive copy under the pool object; it wakes when it is handed out
        GameObject NewCopy(PoolInfo info)
        {
            bool active = info.prefab.activeSelf;
            info.prefab.SetActive(false);
            GameObject go = Instantiate(info.prefab, transform);
            info.prefab.SetActive(active);
            owners[go] = info.poolName;
            return go;
        }

        public GameObject GetObjectFromPool(string poolName, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (!infos.ContainsKey(poolName))
            {
                Debug.LogError("EasyObjectPool: no pool named " + poolName);
                return null;
            }
            List<GameObject> pool = pools[poolName];
            // copies left under a scene that was unloaded are gone
            pool.RemoveAll(go => go == null);
            GameObject result;
            if (pool.Count > 0)
            {
                result = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
            else if (!infos[poolName].fixedSize)
            {
                result = NewCopy(infos[poolName]);
            }
            else
            {
                Debug.LogWarning("EasyObjectPool: pool " + poolName + " is empty");
                return null;
            }
            if (parent != null)
            {
                result.transform.SetParent(parent);
            }
            result.transform.position = position;
            result.transform.rotation = rotation;
            result.SetActive(true);
            return result;
        }

        // The copy stays under its parent (callers walk their parent's children while returning them).
        public void ReturnObjectToPool(GameObject go)
        {
            string poolName;
            if (go == null)
            {
                return;
            }
            if (!owners.TryGetValue(go, out poolName))
            {
                Debug.LogWarning("EasyObjectPool: " + go.name + " is not from a pool");
                return;
            }
            go.SetActive(false);
            if (!pools[poolName].Contains(go))
            {
                pools[poolName].Add(go);
            }
        }
    }
}
