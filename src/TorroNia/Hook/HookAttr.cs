using System;

namespace TorroNia.Hook
{
    /// <summary>
    /// Names the class whose methods the marked class is meant to hook.
    /// </summary>
    public class HookAttr : System.Attribute
    {
        public Type target;

        public HookAttr(Type target)
        {
            this.target = target;
        }
    }
}
