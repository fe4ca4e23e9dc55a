/*
 * Wraps JsonUtility and stores one object per type as UTF-8 JSON at
 * persistentDataPath/TypeName.json, so a type named Settings goes to .../Settings.json. GetObject
 * returns a new T when the file is missing; SaveObject overwrites the file and returns its
 * argument.
 */
using UnityEngine;
using System.Text;
using System.IO;

namespace TorroNia
{
  public static class JsonMa
  {
    public static string ToJson(object o)
    {
      return JsonUtility.ToJson(o);
    }

    public static T JsonToObject<T>(string json) where T : class
    {
      return JsonUtility.FromJson<T>(json);
    }

    public static T GetObject<T>() where T : new()
    {
      string path = Application.persistentDataPath + "/" + typeof(T).Name + ".json";

      if (!File.Exists(path))
      {
        return new T();
      }
      else
      {
        return JsonUtility.FromJson<T>(File.ReadAllText(path, Encoding.UTF8));
      }
    }

    public static T SaveObject<T>(T t) where T : new()
    {
      string path = Application.persistentDataPath + "/" + typeof(T).Name + ".json";
      string json = JsonUtility.ToJson(t);
      File.WriteAllText(path, json, Encoding.UTF8);
      return t;
    }
  }
}
