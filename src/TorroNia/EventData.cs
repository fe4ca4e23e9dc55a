/*
 * Event argument types. Each class derives from BaseEventArgs and has a static EventId set once
 * from its Type's hash code. That id is the key when handlers are registered, as UILoad does with
 * CurrentLoadEndSceneArgs. Public fields carry the payload, and classes without fields only signal
 * that something happened.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    public class BaseEventArgs
    {
    }

    public class TorroNiaInitArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(TorroNiaInitArgs).GetHashCode();
    }

    public class SystemInitArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(SystemInitArgs).GetHashCode();
        public bool isQueueInit = false;
    }

    public class Collision2DArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(Collision2DArgs).GetHashCode();
    }
    
    public class EntityMoveCollision2DArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(EntityMoveCollision2DArgs).GetHashCode();
    }

    public class GameInitArgs : BaseEventArgs
    {
        /// <summary>
        /// Unlike the readonly ids, this id and the others declared without readonly are writable
        /// statics, so reassigning one changes the key that later calls read.
        /// </summary>
        public static int EventId = typeof(GameInitArgs).GetHashCode();
    }

    public class NullEventArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(NullEventArgs).GetHashCode();
    }

    public class PlayerInputEventArgs : BaseEventArgs
    {
        public static readonly int EventId = typeof(PlayerInputEventArgs).GetHashCode();
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<KeyCode> KeyCode = new List<KeyCode>();
    }
    
    

    public class StartLoadSceneArgs : BaseEventArgs
    {
        public static int EventId = typeof(StartLoadSceneArgs).GetHashCode();
    }
    
    public class EndLoadEndSceneArgs : BaseEventArgs
    {
        public static int EventId = typeof(EndLoadEndSceneArgs).GetHashCode();
        public string scene;
    }

    public class CurrentLoadEndSceneArgs : BaseEventArgs
    {
        public static int EventId = typeof(CurrentLoadEndSceneArgs).GetHashCode();
        /// <summary>
        /// UILoad reads progress from this operation, so it must not be null when the event is
        /// sent.
        /// </summary>
        public AsyncOperation async;
    }
    
    public class ABLoadCompleteArgs : BaseEventArgs
    {
        public static int EventId = typeof(ABLoadCompleteArgs).GetHashCode();
    }

    public class BloodBounceArgs : BaseEventArgs
    {
        public static int EventId = typeof(BloodBounceArgs).GetHashCode();
        public GameObject go;
        public string text;
    }
    

    public class DeadGameObjArgs : BaseEventArgs
    {
        public static int EventId = typeof(DeadGameObjArgs).GetHashCode();
    }
    
    public class UIPopTextArgs : BaseEventArgs
    {
        public static int EventId = typeof(UIPopTextArgs).GetHashCode();
        public string text;
        public bool isSetPos = false;
        public Vector3 position;
        public bool isBulletPop = false;
    }

    /// <summary>
    /// 显示newbee标记动画
    /// </summary>
    public class UIGuideArgs : BaseEventArgs
    {
        public static int EventId = typeof(UIGuideArgs).GetHashCode();
        
        public int id = 0;
    }
    
    /// <summary>
    /// 发给UI表明开始
    /// </summary>
    public class UIGuideBeginArgs : BaseEventArgs
    {
        public static int EventId = typeof(UIGuideBeginArgs).GetHashCode();
        
        public int id = 0;
    }
}
