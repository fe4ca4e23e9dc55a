/*
 * Implements PrintLog by sending each line to Unity's Debug.Log.
 */
using UnityEngine;

namespace TorroNia
{
    public class UnityPrintLog:PrintLog
    {
        public void WriteLine(string text)
        {
            Debug.Log(text);
        }  
    }

}
