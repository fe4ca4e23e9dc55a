/*
 * An entity owns data components, plain USystem objects and USystemMono behaviours found on a
 * prefab root, and brings them up in a fixed order. SetRoot or AddSystemRang fill the behaviour
 * list, and PrepareInit starts a coroutine. CheckInit hands the entity to every behaviour, calls
 * their PrepareInit, then calls their Init and waits until each reports IsInit or a timeout runs
 * out. After that the USystem objects are initialised, onComplete and OnInitComplete fire, each
 * behaviour gets EntityCompleteInit, and isInit becomes true. Release tears down the behaviours
 * first and the USystem objects after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia.ECS
{
    public class UEntity
    {
        /// <summary>
        /// Raised once every USystem is initialised, before OnInitComplete and before the
        /// behaviours' EntityCompleteInit.
        /// </summary>
        public event Action<UEntity> onComplete;
        /// <summary>
        /// Raised after the end-of-frame wait. By then every behaviour already holds this entity,
        /// and no behaviour's PrepareInit has run yet.
        /// </summary>
        public event Action<UEntity> onPrepareInit;
        /// <summary>
        /// 该实体删除
        /// </summary>
        public bool isDestroy = false;
        /// <summary>
        /// CheckInit reads the root straight away, so it must be set through Root or SetRoot before
        /// PrepareInit.
        /// </summary>
        private GameObject root;
        /// <summary>
        /// 系统IMa是否一个初始化后再初始化另外的
        /// </summary>
        public bool isQueueInitMa = false;

        /// <summary>
        /// 计数器  超过时间 初始化失败
        /// </summary>
        private float initCounter = 0;

        /// <summary>
        /// Lookups return the first component of a type in add order. CheckInit points each
        /// non-null component back at this entity.
        /// </summary>
        private List<UBaseComponent> components = new List<UBaseComponent>();

        /// <summary>
        /// Behaviours in init order. Repeated SetRoot or AddSystemRang calls append again, so the
        /// same behaviour can appear twice.
        /// </summary>
        private List<USystemMono> monoList = new List<USystemMono>();
        /// <summary>
        /// Plain systems, initialised after all behaviours are done and released after them.
        /// </summary>
        private List<USystem> systemList = new List<USystem>();

        private List<IUSystem> usList = new List<IUSystem>();
        /// <summary>
        /// 事件管理
        /// </summary>
        public event Action<string, string> onComponentChange;
        /// <summary>
        /// 监控变化
        /// </summary>
        /// <param name="msg">变化内容</param>
        /// <param name="operation">变化的操作</param>
        public void Notification(string msg, string operation = "")
        {
            if (onComponentChange != null)
            {
                onComponentChange(msg, operation);
            }
        }
        /// <summary>
        /// 加载好的prefab节点
        /// </summary>
        public GameObject Root
        {
            get { return root; }
            set
            {
                root = value;
            }
        }

        /// <summary>
        /// With isSearchSystem, a UMonoInitOrder on the root supplies the order explicitly. Without
        /// one, every USystemMono on the root and its children, inactive ones included, is taken in
        /// hierarchy order. With isSearchSystem false only the root is stored, as the Root setter
        /// does.
        /// </summary>
        public void SetRoot(GameObject go, bool isSearchSystem = true)
        {
            root = go;
            if (isSearchSystem)
            {
                UMonoInitOrder up = go.GetComponent<UMonoInitOrder>();
                if (up != null)
                {
                    monoList.AddRange(up.orderList);
                }
                else
                {
                    USystemMono[] um = go.GetComponentsInChildren<USystemMono>(true);
                    monoList.AddRange(um);
                }
            }
        }

        public void AddSystemRang(IEnumerable<USystemMono> monos)
        {
            monoList.AddRange(monos);
        }

        /// <summary>
        /// 获得挂载到对象上的组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetComponent<T>() where T : UBaseComponent
        {
            // Returns the first component in add order that is T or a subclass, or null.
            foreach (UBaseComponent c in components)
            {
                if (c is T)
                {
                    return (T)c;
                }
            }
            return default(T);
        }
        /// <summary>
        /// 是否该实体已经添加该类型的组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool IsComponent<T>() where T : UBaseComponent
        {
            foreach (UBaseComponent c in components)
            {
                if (c is T)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否该实体已经添加该类型的系统
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public bool IsSystem<T>() where T  : USystemMono
        {
            // Checks only the behaviour list, not the plain USystem list.
            foreach (USystemMono c in monoList)
            {
                if (c is T)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获得System
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetUSystem<T>() where T : USystem
        {
            foreach (USystem c in systemList)
            {
                if (c is T)
                {
                    return c as T;
                }
            }
            return default(T);
        }

        /// <summary>
        /// 查找 继承MonoBehavior
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T GetUSystemMono<T>() where T : MonoBehaviour
        {
            // Searches behaviours first, then usList, and returns the first match that is T or
            // derives from it.
            foreach (USystemMono c in monoList)
            {
                if (c is T)
                {
                    return c as T;
                }
            }
            foreach (IUSystem c in usList)
            {
                if (c is T)
                {
                    return c as T;
                }
            }
            return default(T);
        }

        /// <summary>
        /// 添加组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T AddComponent<T>() where T : UBaseComponent, new()
        {
            // The component's entity field is assigned only by the pass in CheckInit, so a
            // component added after that pass keeps whatever entity it already had.
            T t = new T();
            components.Add(t);
            return t;
        }
        /// <summary>
        /// 添加组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T AddComponent<T>(T t) where T : UBaseComponent
        {
            components.Add(t);
            return t;
        }

        /// <summary>
        /// 添加系统
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public USystem AddUSystem<T>() where T : USystem,new()
        {
            // Returns the new system typed as USystem. Its Init runs only when CheckInit reaches
            // the USystem pass.
            T t = new T();
            systemList.Add(t);
            return t;
        }
        /// <summary>
        /// 添加系统
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public void AddUSystem<T>(T t) where T : USystem, new()
        {
            systemList.Add(t);
        }

        /// <summary>
        /// 预初始化之前
        /// </summary>
        public virtual void PrepareInit()
        {
            // Overrides can do work before init. Calling base is what starts the coroutine.
            StartInit();
        }

        /// <summary>
        /// Hook for subclasses; it runs after onComplete and before the behaviours'
        /// EntityCompleteInit.
        /// </summary>
        protected virtual void OnInitComplete() { }

        /// <summary>
        /// 开始初始化
        /// </summary>
        private void StartInit()
        {
            // Runs CheckInit over monoList as a coroutine through CoroutineTool.I. Everything up
            // to the first yield, including the root's UEntityDelivery setup, happens before this
            // returns.
            CoroutineTool.I.StartCoroutine(CheckInit(monoList));
        }

        /// <summary>
        /// Seconds of accumulated nominal wait after which init stops waiting. See how initCounter
        /// is advanced below.
        /// </summary>
        float initTimeout = 6;

        protected IEnumerator CheckInit(List<USystemMono> list)
        {
            // Makes sure the root carries a UEntityDelivery pointing at this entity, adding one if
            // it is missing.
            UEntityDelivery entityDelivery = root.GetComponent<UEntityDelivery>();
            if (entityDelivery == null)
            {
                var ud =  root.AddComponent<UEntityDelivery>();
                ud.entity = this;
            }
            else
            {
                entityDelivery.entity = this;
            }

            for (int k = 0; k < monoList.Count; k++)
            {
                monoList[k].entity = this;
                var t = monoList[k].GetType();
                // Behaviours may also declare an instance field named uEntity, public or not;
                // reflection sets it to this entity too.
                var f = t.GetField("uEntity", System.Reflection.BindingFlags.Public |
                                               System.Reflection.BindingFlags.NonPublic |
                                               System.Reflection.BindingFlags.Instance);
                if (f != null)
                {
                    f.SetValue(monoList[k], this);
                }
            }
            // Resumes at the end of the current frame, so onPrepareInit and the behaviours'
            // PrepareInit run after the rest of that frame's work.
            yield return new WaitForEndOfFrame();
            if (onPrepareInit != null)
            {
                onPrepareInit(this);
            }

            for (int i = 0; i < monoList.Count; i++)
            {
               monoList[i].PrepareInit();
            }
            for (int j = 0; j < components.Count; j++)
            {
                if (components[j] != null)
                {
                    components[j].entity = this;
                }
            }
            // Poll interval of the non-queued mode. Each unfinished pass adds it to initCounter,
            // so 600 such passes reach the 6-second initTimeout.
            float waitTime = 0.01f;
            while (true)
            {
                yield return new WaitForSeconds(waitTime);
                // Queued mode calls each behaviour's Init and then polls it until it reports
                // IsInit or until initCounter, reset per behaviour, reaches initTimeout. After
                // that the next behaviour starts anyway, and the outer loop ends after one sweep.
                if (isQueueInitMa)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        IMa us = list[i];
                        initCounter = 0;
                        if (!us.IsInit)
                        {
                            us.Init();
                        }
                        while (true)
                        {
                            float waitTimeFor = 0.001f;
                            // initCounter adds the requested 0.001 rather than real time, and each
                            // yield lasts at least a frame, so the real wait per behaviour can far
                            // exceed initTimeout seconds.
                            yield return new WaitForSeconds(waitTimeFor);
                            if (us.IsInit)
                            {
                                break;
                            }
                            else
                            {
                                initCounter += waitTimeFor;
                            }
                            if (initCounter >= initTimeout)
                            {
                                PLDebug.LogError("not init Ma :" + us.IsInit);
                                break;
                            }
                        }
                    }
                    break;
                }
                else
                {
                    // Non-queued mode calls Init once per behaviour, guarded by isRunInit, and
                    // stops the sweep at the first behaviour not yet reporting IsInit, so later
                    // behaviours start only after earlier ones finish. Example: if A first reports
                    // IsInit on the second pass, B's Init is called later in that same pass.
                    bool isInitComplete = true;
                    for (int i = 0; i < list.Count; i++)
                    {
                        USystemMono system = list[i];
                        if (!system.isRunInit)
                        {
                            system.Init();
                            system.isRunInit = true;
                        }
                        if (!system.IsInit)
                        {
                            isInitComplete = false;
                            break;
                        }
                    }
                    if (isInitComplete)
                    {
                        break;
                    }
                    // Here the timeout covers the whole list, not each behaviour separately.
                    initCounter += waitTime;
                    if (initCounter >= initTimeout)
                    {
                        break;
                    }
                }
            }
            // Behaviours that are still not ready are only logged; init carries on regardless.
            initCounter = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (!list[i].IsInit)
                {
                    PLDebug.LogError("not init Ma :" + list[i].IsInit);
                }
            }
            // The template systems start with the entity, as Release ends them with it.
            for (int i = 0; i < systemList.Count; i++)
            {
                systemList[i].Init();
            }
            if (onComplete != null)
            {
                onComplete(this);
            }
            OnInitComplete();
            for (int i = 0; i < monoList.Count; i++)
            {
                monoList[i].EntityCompleteInit();
            }
            // Set last, after all callbacks; UEntityPackMono polls this flag.
            isInit = true;
        }

        /// <summary>
        /// Releases behaviours first, then plain systems. It does not clear the lists or reset
        /// isInit.
        /// </summary>
        public void Release()
        {
            for (int i = 0; i < monoList.Count; i++)
            {
                monoList[i].Release();
            }
            for (int i = 0; i < systemList.Count; i++)
            {
                systemList[i].Release();
            }
        }

        public bool isInit = false;
    }
}
