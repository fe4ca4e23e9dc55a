/*
 * Declares interfaces for writing log lines and for showing message boxes.
 */
using UnityEngine;
namespace TorroNia
{
    //输出日志接口
    public interface PrintLog
    {
        void WriteLine(string text);
    }
    public interface IDebugPop
    {
        void Box(string msg);
        void PopBox(string msg);
    }
}
