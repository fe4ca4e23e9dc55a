/*
 * Singleton holding one method, GetDown, whose body is empty.
 */
using UnityEngine;
using UnityEngine.Networking;
using TorroNia;
namespace Ma
{
    public class UnityWebRequestTool : Singleton<UnityWebRequestTool>
    {
        public void GetDown()
        {

        }
    }
}
