/*
 * Object pooling. Pool<T> keeps free objects on a stack, and GameObjectPool<T> extends it for
 * Unity components: recycled objects are deactivated and parented under a persistent root, and an
 * empty pool clones a template. PoolMa is a static registry of such pools keyed by name. A name is
 * set up with PrepareObj, optionally filled with PreCreate, served by SpawnObj and given back with
 * RecycleObj. PoolMonoMa runs that setup from an inspector list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class Pool<T> : IPool
        where T : class
    {
        protected Stack<T> data = new Stack<T>();
        /// <summary>
        /// Returns null when the stack is empty; the base pool never creates objects.
        /// </summary>
        public virtual T Spawn()
        {
            T t = default(T);
            if (data.Count > 0)
            {
                t = data.Pop();
            }
            return t;
        }
        public virtual void Recycle(T t)
        {
            // Null and objects already in the stack are ignored, so recycling twice does not hand
            // the same object out twice.
            if (t != null && !data.Contains(t))
            {
                data.Push(t);
            }
        }
        public virtual void Clear()
        {
            data.Clear();
        }
        public virtual int HasCount()
        {
            return data.Count;
        }
    }
    public class GameObjectPool<T> : Pool<T>
	where T : UnityEngine.Component
    {
        public GameObject root;
        public T duplicate;
        public GameObjectPool()
        {
            // Each pool gets its own root object that survives scene loads, named after the
            // component type until SetRoot renames it.
            root = new GameObject();
            root.name = typeof(T).ToString();
            GameObject.DontDestroyOnLoad(root);
        }
        public void SetRoot(string name)
        {
            root.name = name;
        }
        /// <summary>
        /// Spawn does not activate or reparent objects taken from the stack; they were deactivated
        /// and put under the root in Recycle.
        /// </summary>
        public override T Spawn()
        {
            T t = default(T);
            if (data.Count > 0)
            {
                t = data.Pop();
                if (t is IPoolObjectBase)
                {
                    ((IPoolObjectBase)t).PoolInitObject();
                }
            }
            else
            {
                // An empty pool clones the template and gives the clone the template's name,
                // without the clone suffix.
                t = GameObject.Instantiate<T>(duplicate);
                t.name = duplicate.name;
                GameObject.DontDestroyOnLoad(t);
            }
            return t;
        }

        public override void Recycle(T t)
        {
            if (t != null && !data.Contains(t))
            {
                if (t is IPoolObjectBase)
                {
                    ((IPoolObjectBase)t).PoolUnInitObject();
                }
                // The first object recycled into a pool without a template becomes the template.
                if (duplicate == null)
                {
                    duplicate = t;
                }
                // A destroyed or missing root makes the pool destroy incoming objects instead of
                // storing them. A Transform stands for its whole GameObject, so that object is
                // destroyed.
                if (root != null)
                {
                    if (t.gameObject.activeInHierarchy)
                    {
                        t.gameObject.SetActive(false);
                    }
                    if (t.transform.parent != root.transform)
                    {
                        t.transform.SetParent(root.transform);
                    }
                    data.Push(t);
                }
                else
                {
                    if (t is UnityEngine.Transform)
                    {
                        UnityEngine.Object.Destroy(t.gameObject);
                        return;
                    }
                    UnityEngine.Object.Destroy(t);
                }
            }
        }
        public override void Clear()
        {
            foreach (var item in data)
            {
                // The template of the clones stays, so the pool can still spawn after a clear.
                if (item == duplicate)
                {
                    continue;
                }
                // Objects that implement IPoolObjectBase are uninitialised first; every entry is
                // then destroyed.
                if (item is IPoolObjectBase)
                {
                    ((IPoolObjectBase)item).PoolUnInitObject();
                }
                if (item is UnityEngine.Transform)
                {
                    GameObject.Destroy(item.gameObject);
                }
                else
                {
                    GameObject.Destroy(item);
                }
            }
            data.Clear();
        }
    }
    public static class PoolMa
    {
        /// <summary>
        /// Pools by name; prefabDic only holds prefabs registered through the GameObject overload
        /// of PrepareObj.
        /// </summary>
        static Dictionary<string, IPool> dic = new Dictionary<string, IPool>();
        static Dictionary<string, GameObject> prefabDic = new Dictionary<string, GameObject>();
        public static GameObject GetPrefab(string name)
        {
            return prefabDic[name];
        }

        /// <summary>
        /// Empties every pool but keeps the names registered, so later spawns clone the templates
        /// again.
        /// </summary>
        public static void Clear()
        {
            foreach (var item in dic)
            {
                item.Value.Clear();
            }
        }
        public static int HasCount(string name)
        {
            IPool pool = null;
            if (dic.TryGetValue(name, out pool))
            {
                return pool.HasCount();
            }
            return 0;
        }
        public static void RecycleObj(string name, GameObject t)
        {
            RecycleObj(name, t.GetComponent<Transform>());
        }
        /// <summary>
        /// A name that was never prepared gets a new pool here, with the recycled object as its
        /// template. If the pool under that name is for another component type, it is not used, and
        /// the object is only deactivated and logged.
        /// </summary>
        public static void RecycleObj<T>(string name, T t)
            where T : UnityEngine.Component
        {
            GameObjectPool<T> obj = null;
            IPool pool = null;
            if (dic.TryGetValue(name, out pool))
            {
                obj = pool as GameObjectPool<T>;
            }
            else
            {
                obj = new GameObjectPool<T>();
                dic.Add(name, obj);
            }
            if (t.gameObject.activeInHierarchy)
            {
                t.gameObject.SetActive(false);
            }
            if (obj == null)
            {
                Debug.Log("回收系统: " + name + " " + t);
            }
            else
            {
                obj.Recycle(t);
            }
        }

        public static void PrepareObj(string name, GameObject oc)
        {
            // Dictionary.Add throws on a repeated name, so a name can be prepared this way only
            // once.
            prefabDic.Add(name, oc);
            PrepareObj(name, oc.GetComponent<Transform>());
        }
        public static void PrepareObj<T>(string name, T oc)
         where T : UnityEngine.Component
        {
            GameObjectPool<T> obj = null;

            if (dic.ContainsKey(name))
            {
                obj = dic[name] as GameObjectPool<T>;
            }
            else
            {
                obj = new GameObjectPool<T>();
                dic.Add(name, obj);
            }
            obj.SetRoot(name + "Pool");
            obj.duplicate = oc;

        }
        /// <summary>
        /// All objects are spawned before any is recycled. If recycling happened inside the first
        /// loop, each spawn would take back the previous object, leaving one object instead of
        /// count.
        /// </summary>
        public static void PreCreate(string name, int count)
        {
            List<GameObject> tempObj = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                var go = SpawnObj<Transform>(name).gameObject;
                go.SetActive(false);
                tempObj.Add(go);
                GameObject.DontDestroyOnLoad(go);
            }
            for (int i = 0; i < tempObj.Count; i++)
            {
                RecycleObj(name, tempObj[i]);
            }
        }
        public static GameObject SpawnObj(string name, UnityEngine.Object ectype = null)
        {
            var transform = SpawnObj<Transform>(name, ectype);
            if (transform != null)
            {
                return transform.gameObject;
            }
            return null;
        }
        public static T SpawnObj<T>(string name, UnityEngine.Object ectype = null)
        where T : UnityEngine.Component
        {
            // A registered name is always served by its pool. ectype is only used for names
            // without a pool, and that copy is not tracked by any pool.
            if (dic.ContainsKey(name))
            {
                return (dic[name] as GameObjectPool<T>).Spawn();
            }
            if (ectype != null)
            {
                var ec = UnityEngine.Object.Instantiate(ectype);
                ec.name = ectype.name;
                var t = ec as T;
                // When ectype is a GameObject rather than a T, the cast fails and the component is
                // read from the copy instead.
                if (t == null)
                {
                    return (ec as UnityEngine.GameObject).GetComponent<T>();
                }
                return t;
            }
            return default(T);
        }

    }
    public class PoolMonoMa : SingletonMono<PoolMonoMa>
    {
        [Serializable]
        public class PoolDic
        {
            public string name;
            public GameObject go;
            public int createPreCount = 0;
        }
        public List<PoolDic> prepare = new List<PoolDic>();

        /// <summary>
        /// Hides the base Awake, so base.Awake is called first. Each entry with a prefab is then
        /// registered, named after the prefab when its name is empty, and pre-filled with
        /// createPreCount objects.
        /// </summary>
        public new void Awake()
        {
            base.Awake();
            for (int i = 0; i < prepare.Count; i++)
            {
                var pd = prepare[i];
                if (pd.go != null)
                {
                    if (string.IsNullOrEmpty(pd.name))
                    {
                        pd.name = pd.go.name;
                    }
                    PoolMa.PrepareObj(pd.name, pd.go);
                    PoolMa.PreCreate(pd.name, pd.createPreCount);
                }

            }

        }
    }

}
