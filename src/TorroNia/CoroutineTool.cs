/*
 * Provides a MonoBehaviour that is created on first use and kept across scene loads, and that runs
 * per-frame callbacks, polls resource requests, and runs delayed or condition-based callbacks.
 * Resource requests queued with AddPLResourceRequest are checked in FixedUpdate, and each one
 * receives its loaded asset once it is done. Delays and waits are stored as WaitBundle entries
 * keyed by an int id. The AddWait and AddOnlyWait methods put new entries into a staging
 * dictionary. UpdateWaitSus, called from Update, moves staged entries into the active dictionary,
 * ticks every active entry and then removes the finished ones. Staging and deferred removal keep
 * both dictionaries from changing while they are being enumerated, even when a callback schedules
 * another wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia
{
    public class CoroutineTool : MonoBehaviour
    {
        private static CoroutineTool instance;

        public static CoroutineTool I
        {
            get
            {
                // The first access creates a GameObject with this component and marks it
                // DontDestroyOnLoad; later accesses reuse that instance.
                if (instance == null)
                {
                    instance = new GameObject("CoroutineProvider").AddComponent<CoroutineTool>();
                    DontDestroyOnLoad(instance);
                }
                return instance;
            }
        }
        #region 资源加载
        /// <summary>
        /// Pending resource requests, checked in FixedUpdate. Each item's request supplies isDone
        /// and asset, and its onComplete receives the asset.
        /// </summary>
        public LinkedList<PLResourceRequest> reList = new LinkedList<PLResourceRequest>();
        public void AddPLResourceRequest(PLResourceRequest data)
        {
            reList.AddLast(data);
        }
        public Action onUpdate;
        public void Update()
        {
            // onUpdate runs before UpdateWaitSus, so a wait it adds is merged and ticked in the
            // same frame.
            if (onUpdate != null)
                onUpdate();

            UpdateWaitSus();
        }

        void FixedUpdate()
        {
            if (reList.Count > 0)
            {
                // Finished requests are first collected into removeList, because removing from
                // reList inside this foreach would invalidate the enumerator.
                foreach (var item in reList)
                {
                    if (item.request.isDone)
                    {
                        removeList.Add(item);
                    }
                }
                if (removeList.Count > 0)
                {
                    foreach (var item in removeList)
                    {
                        // Each request is removed before its onComplete runs, so the callback can
                        // queue new requests without disturbing this loop.
                        reList.Remove(item);
                        item.onComplete(item.request.asset);
                    }
                    removeList.Clear();
                }
            }

        }
        /// <summary>
        /// Reusable scratch list of finished requests; it is cleared after every batch.
        /// </summary>
        List<PLResourceRequest> removeList = new List<PLResourceRequest>();
        #endregion

        /// <summary>
        /// Ids of bundles that finished this frame; they are removed only after the enumeration of
        /// dicWaitBundle ends.
        /// </summary>
        private List<int> listPreRemove = new List<int>();
        /// <summary>
        /// Active bundles, keyed by id, ticked each frame by UpdateWaitSus.
        /// </summary>
        Dictionary<int, WaitBundle> dicWaitBundle = new Dictionary<int, WaitBundle>();
        /// <summary>
        /// Bundles added since the last tick; they join dicWaitBundle at the start of the next
        /// UpdateWaitSus.
        /// </summary>
        Dictionary<int, WaitBundle> dicWaitTempBundle = new Dictionary<int, WaitBundle>();
        #region 延迟执行
        /// <summary>
        /// The delegate's hash code is the key, so equal delegates share one entry. A repeat call
        /// resets curTime and returns false, which restarts the pending delay.
        /// </summary>
        public bool AddOnlyWait(Action onComplete, float awaitTime)
        {
            int uuid = onComplete.GetHashCode();
            bool haveIn = false;
            // Both dictionaries are checked so that a delay added earlier this frame and still
            // staged is also found and reset.
            if (dicWaitBundle.ContainsKey(uuid))
            {
                dicWaitBundle[uuid].curTime = 0;
                haveIn = true;
            }
            if (dicWaitTempBundle.ContainsKey(uuid))
            {
                dicWaitTempBundle[uuid].curTime = 0;
                haveIn = true;
            }
            if (!haveIn)
            {
                WaitBundle bundle = new WaitBundle();
                bundle.uuid = uuid;
                bundle.onCompleted = onComplete;
                bundle.awaitTime = awaitTime;
                bundle.type = 0;
                dicWaitTempBundle.Add(uuid, bundle);

                return true;
            }
            return false;
        }
        /// <summary>
        /// 延时执行
        /// </summary>
        /// <param name="onComplete"></param>
        /// <param name="awaitTime"></param>
        public void AddWait(Action onComplete, float awaitTime)
        {
            // Random offsets are added until the id is free in both dictionaries, so the same
            // delegate can be scheduled several times without colliding with a pending entry.
            int uuid = onComplete.GetHashCode();
            do
            {
                uuid += UnityEngine.Random.Range(0, 10000);
            } while (dicWaitBundle.ContainsKey(uuid) || dicWaitTempBundle.ContainsKey(uuid));
            WaitBundle bundle = new WaitBundle();
            bundle.uuid = uuid;
            bundle.onCompleted = onComplete;
            bundle.awaitTime = awaitTime;
            bundle.type = 0;
            dicWaitTempBundle.Add(uuid, bundle);
        }

        public void AddWait(Func<IEnumerator> onComplete, float awaitTime)
        {
            // The coroutine factory is called only when the delay has elapsed, and the enumerator
            // it returns is started on this component.
            int uuid = onComplete.GetHashCode();
            do
            {
                uuid += UnityEngine.Random.Range(0, 10000);
            } while (dicWaitBundle.ContainsKey(uuid) || dicWaitTempBundle.ContainsKey(uuid));
            WaitBundle bundle = new WaitBundle();
            bundle.uuid = uuid;
            bundle.onIEComplete = onComplete;
            bundle.awaitTime = awaitTime;
            bundle.type = 0;
            dicWaitTempBundle.Add(uuid, bundle);
        }
        /// <summary>
        /// 等待某个条件达成
        /// </summary>
        /// <param name="uuid">唯一ID</param>
        /// <param name="onComplete">完成回调</param>
        /// <param name="onFailed">失败回调</param>
        /// <param name="condition">达成条件</param>
        /// <param name="maxTime">失败后最大执行时间</param>
        public void AddWait(int uuid, Action onComplete, Action onFailed, Func<bool> condition, float maxTime)
        {
            // An id that is pending or already active is ignored.
            if (dicWaitTempBundle.ContainsKey(uuid) || dicWaitBundle.ContainsKey(uuid))
            {
                return;
            }
            // This constructor marks the bundle as a condition wait and sets curTime to maxTime,
            // which then counts down to the timeout.
            dicWaitTempBundle.Add(uuid, new WaitBundle(uuid, onComplete, onFailed, condition, maxTime));
        }


        /// <summary>
        /// 更新执行刷新
        /// </summary>
        private void UpdateWaitSus()
        {
            // Staged bundles are merged first, so anything added since the last frame is ticked in
            // this same pass.
            if (dicWaitTempBundle.Count > 0)
            {
                foreach (var item in dicWaitTempBundle)
                {
                    dicWaitBundle.Add(item.Key, item.Value);
                }
                dicWaitTempBundle.Clear();
            }

            if (dicWaitBundle.Count == 0) return;

            // Type 0 counts curTime up and fires once it reaches awaitTime; type 1 polls its
            // condition every frame and fails once curTime reaches zero.
            foreach (var item in dicWaitBundle.Values)
            {
                // Example for a 0.5 s delay at 60 frames per second: curTime grows by about 0.0167
                // each frame and reaches 0.5 on about the 30th tick. The callbacks then run once
                // and the id is queued for removal. A delay of 0 fires on the first tick.
                if (item.type == 0)
                {
                    item.curTime += Time.deltaTime;
                    if (item.curTime >= item.awaitTime)
                    {
                        listPreRemove.Add(item.uuid);
                        if (item.onCompleted != null)
                            item.onCompleted();
                        if (item.onIEComplete != null)
                            StartCoroutine(item.onIEComplete());
                    }
                }
                else
                {
                    item.curTime -= Time.deltaTime;
                    // The condition is tested before the timeout, so a condition that becomes true
                    // on the last frame still counts as success.
                    if (item.condition != null && item.condition())//成功回调
                    {
                        if (item.onCompleted != null)
                            item.onCompleted();
                        if (item.onIEComplete != null)
                            StartCoroutine(item.onIEComplete());
                        listPreRemove.Add(item.uuid);
                    }
                    else if (item.curTime <= 0)//失败回调
                    {
                        if (item.onFailed != null)
                            item.onFailed();
                        listPreRemove.Add(item.uuid);
                    }
                }
            }

            // Finished ids are removed only now, because removing from dicWaitBundle inside the
            // foreach above would throw.
            if (listPreRemove.Count > 0)
            {
                foreach (var item in listPreRemove)
                {
                    if (dicWaitBundle.ContainsKey(item))
                        dicWaitBundle.Remove(item);
                }
                listPreRemove.Clear();
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds one pending callback. Type 0 is a timed delay whose curTime counts up to awaitTime;
    /// type 1 is a condition wait whose curTime counts down from its time limit.
    /// </summary>
    public sealed class WaitBundle
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        public int uuid;
        /// <summary>
        /// 完成回调
        /// </summary>
        public Action onCompleted;
        /// <summary>
        /// 完成回调
        /// </summary>
        public Func<IEnumerator> onIEComplete;
        /// <summary>
        /// 失败回调
        /// </summary>
        public Action onFailed;
        /// <summary>
        /// 成功条件
        /// </summary>
        public Func<bool> condition;
        /// <summary>
        /// 最大执行时间
        /// </summary>
        public float curTime;
        /// <summary>
        /// 最大执行时间
        /// </summary>
        public float awaitTime;
        /// <summary>
        /// 1 达成条件回调 0时间到达回调
        /// </summary>
        public int type;

        public WaitBundle(int uuid, Action onCompleted, Action onFailed, Func<bool> condition, float time)
        {
            this.uuid = uuid;
            this.onCompleted = onCompleted;
            this.onFailed = onFailed;
            this.condition = condition;
            this.curTime = time;
            this.type = 1;
        }

        /// <summary>
        /// Leaves type at 0 and every field at its default; the AddWait overloads fill in the
        /// callback and awaitTime after construction.
        /// </summary>
        public WaitBundle()
        {
        }
    }
}
