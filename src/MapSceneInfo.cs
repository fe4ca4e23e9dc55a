using TorroNia;
using UnityEngine;

/// <summary>
/// 说明，这个是地图页面的驱动脚本
/// 场景每个模块的初始化和解释说明：
/// MapInteraction 负责处理鼠标和手指的交互事件 
/// MapInfo 记录着一些脚本和管理器引索关系，和数据来源
/// MapScaleInteraction 负责处理鼠标滚轴对机位高度的影响
/// </summary>
public class MapSceneInfo : SingletonMono<MapSceneInfo>
{
}
