/*
 * On Start, marks itself initialised and raises the GameInitArgs event.
 */
using UnityEngine;

namespace TorroNia
{
  public class GameMain : MaMono<GameMain>
  {
    protected GameMain()
    {

    }
    
    protected void Start()
    {
      isInit = true;
      EventMa.Notify(GameInitArgs.EventId);
    }
  }
}
