/*
 * Spawns effect prefabs loaded through ResourcesMa. With a parent, the effect sits at the parent's
 * origin in local space; the position overload spawns it unparented and then moves it. Only the
 * root object gets the Effect layer, and the Effect sorting layer if it has a SpriteRenderer.
 */
using UnityEngine;

namespace TorroNia
{
  public class EffectMa : MaMono<EffectMa>
  {
    public static string layer = "Effect";


    public static GameObject PlayEffect(string path, Vector3 position)
    {
      var effect = PlayEffect(path, null);
      effect.transform.position = position;

      return effect;
    }

    public static GameObject PlayEffect(string path, Transform parent = null)
    {
      GameObject effect = null;
      var prefab = ResourcesMa.Load<GameObject>(path);
      effect = GameObject.Instantiate(prefab);
      if (parent)
      {
        effect.transform.position = Vector3.zero;
        effect.transform.SetParent(parent, false);
      }

      effect.layer = LayerMask.NameToLayer(layer);
      var spriteRenderer = effect.GetComponent<SpriteRenderer>();
      if (spriteRenderer != null)
      {
        // The sprite goes on the Effect sorting layer; its order within the layer is kept.
        spriteRenderer.sortingLayerID = UnityEngine.SortingLayer.NameToID(layer);
      }
     
      return effect;
    }
  }
}
