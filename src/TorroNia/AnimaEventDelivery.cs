/*
 * Receives animation frame events through OnAnimaEvent and runs any action registered under the
 * event's string. It then relays the string either to every IAnimaEvent on this object and its
 * parents, or to a single chosen GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 转发动画脚本事件
    /// </summary>
	public class AnimaEventDelivery : MonoBehaviour
	{
		/// <summary>
		/// 从子节点向上传递动画事件继承IAnimaEvent的脚本都能接受到这个动画事件
		/// </summary>
		[Header("向上传递事件")]
        public bool isParentDelivery = true;

		/// <summary>
		/// 指定传递动画事件
		/// </summary>
		[Header("指定传递动画事件")]
        public GameObject animaGO;

        public Animator animator;

        public Dictionary<string, Action>  animationDic = new Dictionary<string, Action>();


        /// <summary>
        /// 动画事件
        /// </summary>
        /// <param name="args">字符串参数</param>
        public void OnAnimaEvent(string args)
        {
            if (animationDic.Count != 0)
            {
                // Keys are compared one by one; with keys built by AnimatorExtend.AddCall, the
                // string must look like "Enter_" plus the name's hash.
                foreach (var item in animationDic)
                {
                    if (item.Key == args)
                    {
                        if (item.Value != null) item.Value();
                    }
                }
            }
            if (isParentDelivery)   //向上传递
            {
                // GetComponentsInParent includes this GameObject itself, so an IAnimaEvent here
                // receives the event too; animaGO is used only when upward delivery is off.
                var anima = gameObject.GetComponentsInParent<IAnimaEvent>();

                if (anima != null)
                {
                    for (var i = 0; i < anima.Length; i++)
                    {
                        anima[i].OnAnimaEvent(args);
                    }
                    return;
                }
            }
            else if (animaGO != null)
            {
                var anima = animaGO.GetComponent<IAnimaEvent>();

                if (anima == null)
                {
                    Debug.LogError("Monohavior not implement IAnimaEvent");
                
                    return;
                }

                anima.OnAnimaEvent(args);
            }
        }

    }
}
