/*
 * A countdown timer that the caller must poll. Launch or Reclock starts it, and then IsState or
 * IsReachSus is called once per frame. Each poll of an active timer first invokes onUpdate, then
 * adds Time.deltaTime to timeCounter. When timeCounter reaches time, the poll zeroes it, sets
 * state to Complete and fires onComplete; the timer stops unless isLoop is set. isSustainUp blocks
 * completion by polling, so only Finish or Invalid end such a timer. isFirstNoCounter gives the
 * first start a full counter, so the first poll completes at once.
 */
using System;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 对一个TimeCounter类进行重构，重构思路
    /// 1 如果场景取消，造成的所有计时器没了后怎么办，
    /// 2 这个计时器如果用来长期播放动作的话会怎么样，
    /// 
    /// FloatTimeCounter 
    /// Reclock，重启一次计时器，即使计时器是暂停的状态，这个动作也会开启，并重置所有数据
    /// </summary>
    public class FloatTimeCounter
    {
        /// <summary>
        /// Target duration in seconds of scaled game time, compared with &gt;= against timeCounter.
        /// </summary>
        public float time;
        /// <summary>
        /// Elapsed seconds since the last start or completion, advanced only by IsReachSus.
        /// </summary>
        public float timeCounter;
        public Action onComplete;
        /// <summary>
        /// Runs on every active poll before this frame's deltaTime is added, so it sees the
        /// previous total.
        /// </summary>
        public Action<FloatTimeCounter> onUpdate;
        /// <summary>
        /// Only an active timer advances. Launch and Reclock set this; non-looping completion,
        /// Finish and Invalid clear it.
        /// </summary>
        public bool isActive;
        public bool isLoop;
        public CounterState state = CounterState.None;
        /// <summary>
        /// When true, IsReachSus never completes the timer, so timeCounter keeps growing. A
        /// Complete state set by Finish then also stays until something else changes it.
        /// </summary>
        public bool isSustainUp = false;//是否持续sublime一直不响应到时间完成的状态
        /// <summary>
        /// Read by the first Launch or Reclock, which clears it and starts timeCounter at time, so
        /// the next poll reaches time and completes.
        /// </summary>
        public bool isFirstNoCounter = false;
        public FloatTimeCounter()
        { }

        public FloatTimeCounter(float time)
        {
            this.time = time;
        }

        public FloatTimeCounter(float time, Action onComplete) : this(time)
        {
            this.onComplete = onComplete;
            ResetCounter();
        }

        public FloatTimeCounter(bool sustainUp)
        {
            this.isSustainUp = sustainUp;
            ResetCounter();
        }

        /// <summary>
        /// The closing ResetCounter puts timeCounter back to 0. The first-run head start is applied
        /// later, when Launch or Reclock sees isFirstNoCounter.
        /// </summary>
        public FloatTimeCounter(float time, Action onComplete,bool isFirstNoCounter,bool isLoop)
        {
            this.isLoop = isLoop;
            if (isFirstNoCounter)
            {
                this.isFirstNoCounter = isFirstNoCounter;
                this.timeCounter = time;
            }
            this.time = time;
            this.onComplete = onComplete;
            ResetCounter();
        }

        public FloatTimeCounter(float time, Action onComplete, bool isFirstNoCounter) : this(time)
        {
            if (isFirstNoCounter)
            {
                this.isFirstNoCounter = isFirstNoCounter;
                this.timeCounter = time;
            }
            this.onComplete = onComplete;
            ResetCounter();
        }

        public float GetPassTime()
        {
            return timeCounter;
        }

        /// <summary>
        /// Advances the timer by one frame as a side effect, so calling it twice in a frame counts
        /// deltaTime twice.
        /// </summary>
        public CounterState IsState()
        {
            IsReachSus();
            return state;
        }

        /// <summary>
        /// 不再使用遮蔽机制进行状态检查，直接使用的检查，这样某一帧的时候，计时器加上可以判断完成的时候
        /// 当前帧即可响应完成的状态
        /// </summary>
        public bool IsReachSus()
        {
            // Complete lasts for one poll only: the poll after a non-looping completion drops it
            // to None, unless isSustainUp is set.
            if (state == CounterState.Complete && !isActive && !isSustainUp)
            { state = CounterState.None; }

            if (!isActive)
                return false;

            state = CounterState.Run;

            if (onUpdate != null)
            {
                onUpdate(this);
            }

            // Scaled time, so Time.timeScale speeds the timer up, slows it or freezes it at 0.
            this.timeCounter += Time.deltaTime;

            //立刻进行state检查
            if (timeCounter >= time && !isSustainUp)
            {
                // Any overshoot is dropped. For example, with time 1 and three frames of 0.4, the
                // third poll reaches 1.2, completes, and restarts from 0 rather than 0.2. isActive
                // is cleared before onComplete runs, so the callback can call Launch again.
                ResetCounter();
                if (!isLoop)
                {
                    isActive = false;
                }
                state = CounterState.Complete;
                //防止循环等待
                if(onComplete != null)
                {
                    onComplete();
                }
                
                return true;
            }

            return false;
        }

        //如果这个计时器计时多次回调
        public void ResetCounter()
        {
            timeCounter = 0; 
        }

        public void Launch()
        {
            // Launch does nothing on a timer that is already running; Reclock restarts it anyway.
            if (isActive)
            {
                return;
            }

            if (isFirstNoCounter)
            {
                state = CounterState.Run;
                //由于有多个回调来运行这个计时器，所以先第一次的时候标记完成状态
                isFirstNoCounter = false;
                timeCounter = time;
            }
            else
            {
                timeCounter = 0;
            }
            state = CounterState.Run;
            isActive = true;
        }

        public void Reclock()
        {
            if (isFirstNoCounter)
            {
               
                //由于有多个回调来运行这个计时器，所以先第一次的时候标记完成状态
                isFirstNoCounter = false;
                timeCounter = time;
            }
            else
            {
                timeCounter = 0;
            }
            // Unlike Launch, Reclock leaves state alone; the next poll sets it to Run.
            isActive = true;
        }

        /// <summary>
        /// 强制检查
        /// 非持续持续检查下，强制完成这个计时器，刷新状态
        /// </summary>
        public void Finish()
        {
            // Finish ignores isSustainUp. A looping timer stays active with its state unchanged,
            // but its counter restarts and onComplete still fires.
            if (!isActive)
                return;
            ResetCounter();
            if (!isLoop)
            {
                isActive = false;
                state = CounterState.Complete;
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// 取消这个计时器
        /// </summary>
        public void Invalid()
        {
            ResetCounter();
            // Stops the timer without calling onComplete and leaves state as it was.
            isActive = false;
        }

        public enum CounterState
        {
            None,
            Run,
            Complete
        }

        public bool IsRun()
        {
            // Reads the last state set by a poll or by Launch, without advancing the timer.
            return state == CounterState.Run;
        }
    }
}
