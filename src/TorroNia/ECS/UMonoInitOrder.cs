/*
 * Lists behaviours in the order an entity should initialise them.
 */
using System.Collections.Generic;
using UnityEngine;
namespace TorroNia.ECS
{
    public class UMonoInitOrder : MonoBehaviour
    {
        public List<USystemMono> orderList = new List<USystemMono>();
    }
}
