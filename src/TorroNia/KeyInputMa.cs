/*
 * Gates Unity input by group. KeyInputMa holds the active group id, and each query returns the
 * real Input result only when the requested group is active, and false otherwise. PersonInput and
 * MenuInput fix the group to GlobalInput.Person or GlobalInput.Menu, so SetPersonKey or SetMenuKey
 * silences the other side. For example, after SetMenuKey, PersonInput.GetKey(KeyCode.Space) is
 * false while Space is held.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
  public class KeyInputMa : MaMono<KeyInputMa>
  {
    /// <summary>
    /// Starts as Person (0); as a public field it can also be set directly, for example from the
    /// inspector.
    /// </summary>
    [Header("当前组ID")]
    public int curGroup = GlobalInput.Person;

    public void SetPersonKey()
    {
      curGroup = GlobalInput.Person;
    }

    public void SetMenuKey()
    {
      curGroup = GlobalInput.Menu;
    }


    /// <summary>
    /// Every query below follows the same rule: a group other than curGroup reads false.
    /// </summary>
    public bool GetMouseButtonDown(int groupId, int button)
    {
      if (groupId != this.curGroup)
      {
        return false;
      }
      return Input.GetMouseButtonDown(button);
    } 
    public bool GetMouseButton(int groupId, int button)
    {
      if (groupId != this.curGroup)
      {
        return false;
      }
      return Input.GetMouseButton(button);
     
    }
    public bool GetMouseButtonUp(int groupId, int button)
    {
      if (groupId != this.curGroup)
      {
         return false;
      }
      return Input.GetMouseButtonUp(button);
    }

    public bool GetKeyDown(int groupId,KeyCode key)
    {
      if (groupId != this.curGroup)
      {
        return false;
      }
      return Input.GetKeyDown(key);
    }

 
    public bool GetKeyUp(int groupId, KeyCode key)
    {
      if (groupId != this.curGroup)
      {
        return false;
      }
      return Input.GetKeyUp(key);
    }
 
    public bool GetKey(int groupId, KeyCode key)
    {
      if (groupId != this.curGroup)
      {
        return false;
      }
      return Input.GetKey(key);
    }
  }

  public static class PersonInput
  {
    /// <summary>
    /// Returns false while no KeyInputMa instance exists; every PersonInput method opens with the
    /// same check.
    /// </summary>
    public static bool GetMouseButtonDown(int button)
    {
      if (SingletonMono<KeyInputMa>.I == null)
      {
        return false;
      }
      return SingletonMono<KeyInputMa>.I.GetMouseButtonDown(GlobalInput.Person, button);
    }
    public static bool GetMouseButton(int button)
    {
      if (SingletonMono<KeyInputMa>.I == null)
      {
        return false;
      }
      return SingletonMono<KeyInputMa>.I.GetMouseButton(GlobalInput.Person, button);
    }
    public static bool GetMouseButtonUp(int button)
    {
      if (SingletonMono<KeyInputMa>.I == null)
      {
        return false;
      }
      return SingletonMono<KeyInputMa>.I.GetMouseButtonUp(GlobalInput.Person, button);
    }

    public static bool GetKeyDown(KeyCode key)
    {
      if (SingletonMono<KeyInputMa>.I == null)
      {
        return false;
      }
      return SingletonMono<KeyInputMa>.I.GetKeyDown(GlobalInput.Person, key);
    }
    public static bool GetKeyUp(KeyCode key)
    {
      if (SingletonMono<KeyInputMa>.I == null)
      {
        return false;
      }
      return SingletonMono<KeyInputMa>.I.GetKeyUp(GlobalInput.Person, key);
    }

    public static bool GetKey(KeyCode key)
    {
      if (SingletonMono<KeyInputMa>.I == null)
      {
        return false;
      }
      return SingletonMono<KeyInputMa>.I.GetKey(GlobalInput.Person, key);
    }
  }

  public static class MenuInput
  {
    /// <summary>
    /// Menu queries pass GlobalInput.Menu, so they answer only after SetMenuKey or when curGroup is
    /// set to 1.
    /// </summary>
    public static bool GetMouseButtonDown(int button)
    {
      return SingletonMono<KeyInputMa>.I.GetMouseButtonDown(GlobalInput.Menu, button);
    }
    public static bool GetMouseButton(int button)
    {
      return SingletonMono<KeyInputMa>.I.GetMouseButton(GlobalInput.Menu, button);
    }
    public static bool GetMouseButtonUp(int button)
    {
      return SingletonMono<KeyInputMa>.I.GetMouseButtonUp(GlobalInput.Menu, button);
    }
    public static bool GetKeyDown(KeyCode key)
    {
      return SingletonMono<KeyInputMa>.I.GetKeyDown(GlobalInput.Menu, key);
    }
    public static bool GetKeyUp(KeyCode key)
    {
      return SingletonMono<KeyInputMa>.I.GetKeyUp(GlobalInput.Menu, key);
    }
    public static bool GetKey(KeyCode key)
    {
      return SingletonMono<KeyInputMa>.I.GetKey(GlobalInput.Menu, key);
    }
  }

  /// <summary>
  /// Group ids compared against curGroup. They are plain static fields, so changing one changes
  /// which group the fixed wrappers target.
  /// </summary>
  public class GlobalInput
  {
    public static int Person = 0;
    public static int Menu = 1;
  }
}
