using UnityEngine;

namespace TorroNia
{
  public class EffectMa : MaMono<EffectMa>
  {
    public static string layer = "Effect";


    public static GameObject PlayEffect(string path, Vector3 position)
    {
      // Instantiated without a parent, then moved to the given world position.
      var ab = PlayEffect(path, null);
      ab.transform.position = position;

      return ab;
    }

    public static GameObject PlayEffect(string path, Transform parent = null)
    {
      GameObject ab = null;
      var prefab = ResourcesMa.Load<GameObject>(path);
      ab = GameObject.Instantiate(prefab);
      if (parent)
      {
        // SetParent with worldPositionStays false keeps the local transform, so the prefab's local
        // position is used under the parent.
        ab.transform.position = Vector3.zero;
        ab.transform.SetParent(parent, false);
      }

      // Only the root object moves to the Effect layer; children keep the prefab's layers.
      ab.layer = LayerMask.NameToLayer(layer);
      var spriteRenderer = ab.GetComponent<SpriteRenderer>();
      if (spriteRenderer != null)
      {
        // The sprite goes on the Effect sorting layer; its order within the layer is kept.
        spriteRenderer.sortingLayerID = UnityEngine.SortingLayer.NameToID(layer);
      }
     
      return ab;
    }
  }
}
