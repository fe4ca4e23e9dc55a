/*
 * Declares BaseMonoSys as an empty class with no members.
 */
using UnityEngine;

namespace TorroNia
{
    public class BaseMonoSys
    {
    }

}
