/*
 * Extension methods that attach Animator frame events. AddAnimationEvent puts an AnimationEvent
 * calling OnAnimaEvent on a clip, and AddCall registers an action in the object's
 * AnimaEventDelivery that runs when that event's string matches.
 */
using System;
using UnityEngine;

namespace TorroNia
{
	/// <summary>
	/// 动画扩展方法
	/// </summary>
	public static class AnimatorExtend
	{
        public enum EAnimation
        {
            Enter,
            Exit,
            Complete
        }

        public static void AddCall(this Animator animator,EAnimation type,string name,Action action)
        {
            var ed = animator.GetComponent<AnimaEventDelivery>();
            if (ed == null)
            {
                ed = animator.gameObject.AddComponent<AnimaEventDelivery>();
            }
            ed.animator = animator;

            // The key joins the enum name and the name's hash, e.g. "Exit_" plus
            // Animator.StringToHash(name); Dictionary.Add throws if the same type and name are
            // added twice.
            ed.animationDic.Add(type + "_" + Animator.StringToHash(name), action);
        }

        /// <summary>
        /// 添加动画帧事件
        /// </summary>
        /// <param name="animator">动画的Animator</param>
        /// <param name="animationName">动画的名字</param>
        /// <param name="time">事件触发的动画时间</param>
        /// <param name="args">传给动画脚本的参数,动画脚本必须使用OnAnimaEvent侦听动画事件</param>
        public static void AddAnimationEvent(this Animator animator, string animationName, float time, string args)
        {
            AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
            bool add = false;
            foreach (var item in clips)
            {
                if (item.name == animationName)
                {
                    // A time past the clip length is only logged; the event is still added.
                    if (time > item.length)
                    {
                        Debug.LogError("事件时间超出动画时间: " + time + "  " + item.length);
                    }
                    AnimationEvent ae = new AnimationEvent();
                    ae.functionName = "OnAnimaEvent";
                    ae.stringParameter = args;
                    ae.time = time;

                    // The event goes onto the clip itself, found by name in the runtime
                    // controller, and only the first clip with that name gets it.
                    item.AddEvent(ae);
                    add = true;
                    break;
                }
            }

            if (!add)
            {
                Debug.LogError("添加动画帧事件失败: " + animationName);
            }

            animator.Rebind();
        }
    }


}
