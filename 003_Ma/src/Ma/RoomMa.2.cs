using Data;
using UnityEngine;
using DG.Tweening;
namespace Ma
{
    public class RoomMa : BaseLogicMa<TaskMa>
    {
        private RoomMa()
        {

        }
    }
}
