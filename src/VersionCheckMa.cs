/*
 * A manager whose Init only sets isInit to true.
 */
using TorroNia;
using UnityEngine;

public class VersionCheckMa : MaMono<VersionCheckMa>
{
    public override void Init()
    {
        isInit = true;
    }
}
