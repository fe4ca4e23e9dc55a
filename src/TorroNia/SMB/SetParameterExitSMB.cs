/*
 * Sits on an Animator state and writes one configured integer and one bool parameter. The write
 * happens on state enter, on exit, or once when playback passes ratioTime. Enter and exit also
 * send OnAnimaEvent to the animator's GameObject with a string built from the state's full path
 * hash.
 */
using System;
using UnityEngine;

namespace TorroNia.SMB {
	public class SetParameterExitSMB : StateMachineBehaviour {

		[Header("参数")]
		public string argName;
		public int argValue;
		public string boolArgName;
		public bool boolValue;
	    
		[Header("退出")]
		public bool isExit = false;//退出状态机时
		public bool isEnter = false;//进入状态机时
		public bool isUpdate = false;//在多少时间播放状态时改变参数
		
		public float ratioTime = 0.5f;
		/// <summary>
		/// Cleared on every state enter, so the timed write fires at most once per visit to the
		/// state.
		/// </summary>
		bool isOnce = false;
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			isOnce = false;
			if (isEnter)
			{
				animator.gameObject.SendMessage("OnAnimaEvent", "Enter_" + stateInfo.fullPathHash.ToString());
				SetArgs(animator);
                
			}
		 }
		// override  on state exit
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (isExit) {
				animator.gameObject.SendMessage("OnAnimaEvent","Exit_"+stateInfo.fullPathHash.ToString());
				SetArgs(animator);
			}
		}

		// override  on state update
		public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			if (isUpdate) {
				// normalizedTime keeps growing past 1 on loops, so with ratioTime 0.5 the write
				// happens halfway through the first pass and not again until the state is
				// re-entered.
				if (stateInfo.normalizedTime > ratioTime && !isOnce) {
					isOnce = true;
					SetArgs(animator);
				}
			}
		}


		/// <summary>
		/// A null or empty parameter name skips that write.
		/// </summary>
		public void SetArgs(Animator animator) {
			if (!string.IsNullOrEmpty(argName)) {
				animator.SetInteger(argName, argValue);
			}
			if (!string.IsNullOrEmpty(boolArgName)) {
				animator.SetBool(boolArgName, boolValue);
			}
		}
	}
}
