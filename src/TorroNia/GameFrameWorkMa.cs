using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 批处理初始化UI
/// </summary>
namespace TorroNia
{
    /// <summary>
    /// Persistent root that builds the effect, entity and ui groups and collects IMa managers. It
    /// initializes them one by one or by polling, then calls OnTorroNiaInit and sends
    /// TorroNiaInitArgs.EventId.
    /// </summary>
    public abstract class GameFrameWorkMa : MaMono<GameFrameWorkMa>
    {
        #region 填充分组
        /// <summary>
        /// 实体
        /// </summary>
        public Transform entity;
        /// <summary>
        /// 特效
        /// </summary>
        public Transform effect;
        /// <summary>
        /// UI
        /// </summary>
        public Transform ui;

        /// <summary>
        /// 主节点
        /// </summary>
        public Transform main;

        private float initTime;//UFrame初始化时间
        #endregion
        #region Init
        /// <summary>
        /// UFrame初始化完成
        /// </summary>
        protected abstract void OnTorroNiaInit();
        /// <summary>
        /// 最长初始化时间6s
        /// </summary>
        private float initTimeout = 6;
        /// <summary>
        /// 初始化时间
        /// </summary>
        private float initTimeDelta = 0.5f;
        /// <summary>
        /// 队列初始化,规定A,B,C初始化顺序
        /// </summary>
        [Header("队列初始化,规定A,B,C初始化顺序")]
        public bool isQueueInitMa = false;

        /// <summary>
        /// 全部接口
        /// </summary>
        public List<IMa> maAll = new List<IMa>();
        /// <summary>
        /// 必须是IMa接口的子类
        /// </summary>
        [Header("必须是IMa接口的子类")]
        public List<MonoBehaviour> mb = new List<MonoBehaviour>();
        /// <summary>
        /// 场景所有组件和
        /// </summary>
        Dictionary<string, GameObject> systemDic = new Dictionary<string, GameObject>();
        /// <summary>
        /// 组件的拆分初始化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // When isMulti is true, or MaMono removed the object for waking outside its designated
            // scene, this object gets no groups and no DontDestroyOnLoad, and collects no managers here.
            if (isMulti || this == null) {
                return;
            }
            DontDestroyOnLoad(this.gameObject);
            if (main == null)
            {
                main = this.transform;
            }
            // The groups exist before OnTorroNiaStartInit, so overrides can use effect, entity and
            // ui. Their names are keys in systemDic, so AddMB with "effect", "entity" or "ui"
            // attaches to these groups.
            effect = CreateChild(ref main, "effect");
            entity = CreateChild(ref main, "entity");
            ui = CreateChild(ref main, "ui");

            OnTorroNiaStartInit();


            // Runs after OnTorroNiaStartInit and includes this object itself; managers that AddMB
            // already added there are not added again. Inactive children are skipped by
            // GetComponentsInChildren's default.
            foreach (var item in this.transform.GetComponentsInChildren<MonoBehaviour>())
            {
                if (item is IMa && !maAll.Contains(item as IMa))
                {
                    maAll.Add(item as IMa);
                }
            }
            // Entries that are not IMa are only logged and never initialized.
            foreach (var item in mb)
            {
                if (item is IMa)
                {
                    maAll.Add(item as IMa);
                }
                else {
                    Debug.LogError("不是IMa子类" + item.name);
                }
            }
        }

        /// <summary>
        /// isInitRun makes sure Init is called once per pack, even though ParallelInit is polled
        /// repeatedly.
        /// </summary>
        public class InitPack
        {
            /// <summary>
            /// Init脚本
            /// </summary>
            public IMa ma;
            public bool isInitRun;
        }

        /// <summary>
        /// 开始就初始化
        /// </summary>
        protected void Start()
        {
            //组件的拆分初始化
            List<InitPack> packList = new List<InitPack>();
            // With no managers, the parallel path completes on its first poll and OnTorroNiaInit
            // runs at once.
            for (int i = 0; i < maAll.Count; i++)
            {
                InitPack pack = new InitPack();
                pack.ma = maAll[i];
                packList.Add(pack);
            }
            StartCoroutine(CheckInit(packList, OnTorroNiaInitComplete));
        }
        /// <summary>
        /// CheckSystemInit初始化完成
        /// </summary>
        /// <param name="onComplete"></param>
        public void CheckSystemInit(Action onComplete)
        {
            //组件的拆分初始化
            List<InitPack> packList = new List<InitPack>();
            // Fresh packs mean Init is called again on every manager, including ones already
            // initialized.
            for (int i = 0; i < maAll.Count; i++)
            {
                InitPack pack = new InitPack();
                pack.ma = maAll[i];
                packList.Add(pack);
            }
            StartCoroutine(CheckInit(packList, onComplete));
        }
        protected virtual void OnTorroNiaStartInit()
        {

        }

        /// <summary>
        /// 添加基础框架记录
        /// </summary>
        public virtual void AddPLMa()
        {
            // The EffectMa goes on the registered "effect" group. main is not in systemDic unless
            // renamed to a registered key, so GameSpeedMB gets a new child object named like main.
            this.AddMB<EffectMa>(effect.gameObject.name);
            //加入整个时间事例
            this.AddMB<GameSpeedMB>(main.gameObject.name);
        }


        void OnTorroNiaInitComplete()
        {
            // The subclass hook runs before the event, so listeners see its setup finished.
            OnTorroNiaInit();
            //通知初始化完毕
            EventMa.Notify(TorroNiaInitArgs.EventId);
        }


        #endregion
        #region 配置
        /// <summary>
        /// 创建子节点
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        private Transform CreateChild(ref Transform parent, string goName)
        {
            Transform child = new GameObject().transform;
            if (parent == null)
            {
                child.SetParent(this.transform);
            }
            else {
                child.SetParent(parent);
            }
            child.name = goName;
            // Dictionary.Add throws if goName is already registered, so each child name must be
            // unique.
            systemDic.Add(goName, child.gameObject);
            return child;
        }
        /// <summary>
        /// 这个只是Init初始化不是所有初始化
        /// </summary>
        /// <typeparam name="Tclient"></typeparam>
        /// <param name="goName">组件名称</param>
        public MaPack AddPack<Tclient>(string goName = null) where Tclient : MonoBehaviour
        {
            // Only null is replaced by the type name here; an empty string is kept as a key,
            // unlike MaPack.AddMB.
            if (goName == null)
            {
                goName = typeof(Tclient).Name;
            }
            // AddMB returns null for a duplicate component or a type that is not IMa; nothing is
            // packed then.
            var ma = AddMB<Tclient>(goName);
            var result = new MaPack();
            if (ma != null) result.packList.Add(new InitPack() { ma = ma });
            return result;
        }

        /// <summary>
        /// Reuses the object registered under goName, or creates a persistent child of this object.
        /// Any IMa added joins maAll, so a later CheckSystemInit covers it.
        /// </summary>
        public IMa AddMB<Tclient>(string goName = "Main") where Tclient : MonoBehaviour
        {
            Tclient result = null;
            //Find组件使用
            if (systemDic.ContainsKey(goName))
            {
                var tmepGO = systemDic[goName];
                // Only one component of each type is allowed per named object.
                if (tmepGO.GetComponent<Tclient>() != null)
                {
                    Debug.LogError("重复组件: " + goName);
                    return null;
                }
                result = tmepGO.AddComponent<Tclient>();

            }
            else {
                var tempGo = new GameObject();
                // DontDestroyOnLoad is applied while the object is still a root, then it is moved
                // under this persistent object.
                DontDestroyOnLoad(tempGo);
                result = tempGo.AddComponent<Tclient>();
                systemDic.Add(goName, tempGo);
                tempGo.transform.SetParent(base.gameObject.transform);
                tempGo.name = goName;
            }

            IMa ma = result as IMa;
            if (ma != null)
            {
                maAll.Add(ma);
            }

            return ma;
        }
        /// <summary>
        /// 移除组件
        /// </summary>
        public void RemoveMB<Tclient>(string name = null) where Tclient : IMa
        {
            if (string.IsNullOrEmpty(name))
            {
                name = typeof(Tclient).Name;
            }
            MonoBehaviour mono;
            if (systemDic.ContainsKey(name))
            {
                var result = systemDic[name].GetComponent<Tclient>();
                mono = result as MonoBehaviour;
                //加载的MA用这个资源ma
                result.Release();
                if (mono != null)
                {
                    mono.enabled = false;
                    // Only the manager goes: the named object stays registered for a later AddMB,
                    // and the manager leaves maAll so CheckSystemInit no longer inits it.
                    maAll.Remove(result);
                    DestroyImmediate(mono);
                }
            }
        }

        public class MaPack
        {
            public InitPack LastPack
            {
                get
                {
                    // Returns null when no pack has been added.
                    if (packList.Count <= 0) return null;
                    return packList[packList.Count - 1];
                }
            }
            public List<InitPack> packList = new List<InitPack>();
            /// <summary>
            /// 添加组件
            /// </summary>
            /// <typeparam name="Tclient"></typeparam>
            /// <param name="goName"></param>
            /// <returns></returns>
            public MaPack AddMB<Tclient>(string goName = null) where Tclient : MonoBehaviour
            {
                if (string.IsNullOrEmpty(goName))
                {
                    goName = typeof(Tclient).Name;
                }

                // Packs always register on SingletonMono<GameFrameWorkMa>.I, whichever object
                // built the MaPack.
                var ma = SingletonMono<GameFrameWorkMa>.I.AddMB<Tclient>(goName);
                if (ma != null) packList.Add(new InitPack() { ma = ma });
                return this;
            }
            public MaPack StartInit(Action action = null)
            {
                // The coroutine runs on CoroutineTool.I, but CheckInit still uses the framework's
                // isQueueInitMa and timers.
                CoroutineTool.I.StartCoroutine(SingletonMono<GameFrameWorkMa>.I.CheckInit(packList, action));
                return this;
            }
        }
        /// <summary>
        /// 检查初始化
        /// </summary>
        /// <param name="packList"></param>
        /// <returns></returns>
        IEnumerator CheckInit(List<InitPack> packList, Action onComplete = null)
        {
            // onComplete runs in both modes, even after a timeout with managers still not ready.
            // Each check keeps its own timeout, so later or concurrent checks get the full time.
            float initTime = 0;
            if (isQueueInitMa)
            {
                yield return QueueInit(packList);
            }
            else {
                while (true)
                {//Ma直接init 不会卡顿 启动时init解决这些
                    // ParallelInit goes first so Init calls happen. CheckInit only advances this
                    // check's timeout while some manager is unready. With 0.5s steps and a 6s
                    // limit, the 12th poll at about 5.5s ends the wait.
                    if (ParallelInit(packList) || CheckInit(packList, ref initTime))
                    {
                        break;
                    }
                    //间隔时间
                    yield return new WaitForSeconds(initTimeDelta);
                }
            }
            if (onComplete != null)
            {
                onComplete();
            }
            yield return new WaitForEndOfFrame();
        }

        private bool ParallelInit(List<InitPack> list)
        {
            bool isAllInit = true;
            for (int i = 0; i < list.Count; i++)
            {
                var pack = list[i];
                if (!pack.isInitRun)
                {
                    pack.isInitRun = true;
                    pack.ma.Init();
                }
                // Every manager gets its Init at once, even after an earlier one that is not
                // ready yet.
                if (!pack.ma.IsInit)
                {
                    isAllInit = false;
                }
            }
            return isAllInit;
        }
        /// <summary>
        /// 单一的init
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        IEnumerator QueueInit(List<InitPack> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                IMa ma = list[i].ma;
                // Each manager gets its own 6s budget, polled every 0.5s. Even an instant IsInit
                // costs one 0.5s wait, so four managers take at least 2s; a concurrent check does
                // not touch this budget.
                float initTime = 0;
                list[i].isInitRun = true;
                ma.Init();
                do
                {
                    //间隔时间
                    yield return new WaitForSeconds(initTimeDelta);
                    if (ma.IsInit) {
                        break;
                    }
                    initTime += initTimeDelta;
                } while (initTime < initTimeout);
                // This is reached only after 12 failed polls; a manager that reports ready breaks
                // out earlier.
                if (initTime >= initTimeout)
                {//初始化失败
                    PLDebug.LogError("not init Ma :" + ma.IsInit.ToString());
                }
            }
            yield return new WaitForEndOfFrame();
        }
        /// <summary>
        /// 稍微快的init
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool CheckInit(List<InitPack> list, ref float initTime)
        {
            // initTime belongs to the running check, and is reset to 0 when the limit is hit.
            initTime += initTimeDelta;
            //最长检测时间结束
            if (initTime >= initTimeout)
            {
                initTime = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    if (!list[i].ma.IsInit)
                    {
                        PLDebug.LogError("not init Ma :" + (list[i].ma.IsInit).ToString());
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
