/*
 * Declares a class tagged with HookAttr naming Ma.LoginMa, whose methods only write log lines;
 * LoginComplete logs and then calls LoginCompleteProxy, whose body is empty here.
 */
using TorroNia.Hook;
using UnityEngine;

namespace PLHook
{
    [HookAttr(typeof(Ma.LoginMa))]
    public class TestMinQuick
    {
        public void LoginComplete()
        {
            Debug.Log("LoginComplete 哈哈");
            LoginCompleteProxy();
        }
        
        
        public void LoginComplete_1()
        {
            Debug.Log("LoginComplete_1 哈哈");
          
        }
        
        public void LoginDDD()
        {
            Debug.Log("哈哈");
            
        }
        
        public void LoginCompleteProxy()
        {
          
        }

        
        public void LoginDDDProxy(string s)
        {
            
        }
    }
}
