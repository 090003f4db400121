/*
 * Extension helpers that walk a GameObject's Transform hierarchy depth-first, testing the starting
 * object before its children and each child's whole subtree before the next sibling. The Find...
 * methods stop at the first match and return null when nothing matches. The FindAll... and
 * GetComponentS... methods build a new list at each level and append the children's results, so
 * matches come back in pre-order and an empty list means no match. The Enumerate overloads yield
 * lazily and leave out the starting object. The remaining helpers reparent while keeping local
 * values, add a component only if it is missing, and push an alpha value through the tree.
 */
using UnityEngine;

namespace ExtensionMethods
{
  public static class GameObjectExtensions
  {
    public static GameObject FindGameObjectWithTagInChilds(this GameObject gameObject,
                                                           string tag)
    {
      // The starting object is tested first, so a caller whose own tag matches gets itself back.
      if (gameObject.tag.Equals(tag))
      {
        return gameObject;
      }

      foreach (Transform o in gameObject.transform)
      {
        // Each child's subtree is searched fully before the next sibling. For A with children B
        // (holding C) and D, the order tested is A, B, C, D.
        GameObject go = FindGameObjectWithTagInChilds(o.gameObject, tag);
        if (go != null)
        {
          return go;
        }
      }

      return null;
    }
    public static T FindComponentWithTagInChilds<T>(this GameObject gameObject,
                                                         string tag) where T : Component
    {
      // The component and the tag must be on the same object. An object with only one of them is
      // passed over, and the search continues into its children.
      T t =  gameObject.GetComponent(typeof (T)) as T ;
      if (t != null && gameObject.tag == tag)
        return t;

      foreach (Transform o in gameObject.transform)
      {
        t = FindComponentWithTagInChilds<T>(o.gameObject, tag);
        if (t != null)
        {
          return t;
        }
      }

      return null;
    }

    public static GameObject FindGameObjectWithNameInChilds(this GameObject gameObject,
                                                           string name)
    {
      if (gameObject.name.Equals(name))
      {
        return gameObject;
      }

      foreach (Transform o in gameObject.transform)
      {
        GameObject go = FindGameObjectWithNameInChilds(o.gameObject, name);
        if (go != null)
        {
          return go;
        }
      }

      return null;
    }

    public static System.Collections.Generic.List<GameObject>
    FindAllGameObjectsWithNameInChilds(this GameObject gameObject, string name)
    {
      System.Collections.Generic.List<GameObject> goList =
          new System.Collections.Generic.List<GameObject>();
      // The name must match exactly. Several objects with the same name are all collected, in
      // pre-order.
      if (gameObject.name.Equals(name))
      {
        goList.Add(gameObject);
      }

      foreach (Transform o in gameObject.transform)
      {
        goList.AddRange(
          FindAllGameObjectsWithNameInChilds(o.gameObject, name));
      }

      return goList;
    }

    public static System.Collections.Generic.List<GameObject>
    FindAllGameObjectsContainingStringInChilds(this GameObject gameObject, string name)
    {
      System.Collections.Generic.List<GameObject> goList = new System.Collections.Generic.List<GameObject>();

      // Case-sensitive substring test. An empty name matches every object, because any string
      // contains the empty string.
      if (gameObject.name.Contains(name))
      {
        goList.Add(gameObject);
      }

      foreach (Transform o in gameObject.transform)
      {
        goList.AddRange(
          FindAllGameObjectsContainingStringInChilds(o.gameObject, name));
      }

      return goList;
    }

    public static System.Collections.Generic.List<T>
    FindAllGameObjectsWithComponentInChilds<T>(this GameObject gameObject) where T : Component
    {
      System.Collections.Generic.List<T> goList =
          new System.Collections.Generic.List<T>();
      // At most one component per object is collected, the one GetComponent returns, even if the
      // object carries several of type T.
      T component = gameObject.GetComponent(typeof (T)) as T;
      if (component != null)
      {
        goList.Add(component);
      }

      foreach (Transform o in gameObject.transform)
      {
        goList.AddRange(FindAllGameObjectsWithComponentInChilds<T>(o.gameObject));
      }

      return goList;
    }
    public static T FindGameObjectWithComponentInChilds<T>(this GameObject gameObject) where T : Component
    {
      // No tag is checked here, so the first object in pre-order that carries T wins.
      T component = gameObject.GetComponent(typeof (T)) as T;
      if (component != null)
      {
        return component;
      }

      foreach (Transform o in gameObject.transform)
      {
        component = FindGameObjectWithComponentInChilds<T>(o.gameObject);
        if (component != null)
        {
          return component;
        }
      }

      return null;
    }
    
    /// <summary>
    /// This is a plain static method, not an extension, with the parent passed first. Assigning
    /// Transform.parent keeps the world pose and rewrites the local values. Saving and restoring
    /// them instead keeps the child at the same local offset, scale and rotation under its new
    /// parent.
    /// </summary>
    public static void SetParentWithoutChangingLocalTransformations(Transform parent, Transform child)
    {
      Vector3 position = child.localPosition;
      Vector3 scale = child.localScale;
      Quaternion rotation = child.localRotation;

      child.parent = parent;
      child.localPosition = position;
      child.localScale = scale;
      child.localRotation = rotation;
    }

    public static T SafeComponent<T>(this GameObject gameObject) where T : Component
    {
      // An existing T is returned as is, so a second call returns the component added by the first
      // rather than adding another.
      T comp = gameObject.GetComponent<T>();
      if (comp == null)
      {
        comp = gameObject.AddComponent<T>();
      }

      return comp;
    }

    /// <summary>
    /// Gets the first object of this type either on self or in childs.
    /// </summary>
    /// <returns>The first found instance of type T.</returns>
    public static T GetComponentOnSelfOrInChilds<T>(this GameObject gameObject) where T : Component
    {
      T comp = gameObject.GetComponent<T>();
      if (comp == null)
      {
        // Reached only when the object itself has no T. GetComponentInChildren then supplies a
        // result from below.
        comp = gameObject.GetComponentInChildren<T>();
      }

      return comp;
    }

    /// <summary>
    /// Gets the components on self and in all childs.
    /// </summary>
    /// <returns>The components on self and in childs.</returns>
    /// <param name="gameObject">Game object.</param>
    /// <typeparam name="T">The component type.</typeparam>
    public static System.Collections.Generic.List<T> GetComponentSOnSelfOrInChilds<T>(this GameObject gameObject) where T : Component
    {
      System.Collections.Generic.List<T> compList = new System.Collections.Generic.List<T>();
      T comp = gameObject.GetComponent<T>();
      if (comp != null)
      {
        compList.Add(comp);
      }
      foreach (Transform o in gameObject.transform)
      {
        // The same pre-order collection as FindAllGameObjectsWithComponentInChilds, using the
        // generic GetComponent.
        compList.AddRange(GetComponentSOnSelfOrInChilds<T>(o.gameObject));
      }

      return compList;
    }

    public static System.Collections.Generic.IEnumerable<Transform> Enumerate(
      this UnityEngine.Transform transform)
    {
      // Pre-order and lazy: each child is yielded before its descendants, and the starting
      // transform is never yielded. For A with children B (holding C) and D, the output is B, C,
      // D.
      foreach (UnityEngine.Transform child in transform)
      {
        yield return child;

        foreach (UnityEngine.Transform grandchild in child.Enumerate())
        {
          yield return grandchild;
        }
      }
    }

    public static System.Collections.Generic.IEnumerable<GameObject> Enumerate(this GameObject gameObject)
    {
      foreach (UnityEngine.Transform child in gameObject.transform)
      {
        yield return child.gameObject;

        // Descendants come from the Transform overload and are converted back to their
        // GameObjects.
        foreach (UnityEngine.Transform grandchild in child.Enumerate())
        {
          yield return grandchild.gameObject;
        }
      }
    }

    public static System.Collections.Generic.IEnumerable<GameObject> Enumerate(this UnityEngine.Component component)
    {
      // Forwards to the GameObject overload, so the component's own object is not included.
      return component.gameObject.Enumerate();
    }

    public static System.Collections.Generic.IEnumerable<GameObject> Enumerate<T>(this GameObject gameObject) where T : Component
    {
      foreach (UnityEngine.Transform child in gameObject.transform)
      {
        var childGameObject = child.gameObject;
        // Children without T are not yielded but are still descended into, so a T deeper under a
        // plain child is still returned.
        var component = childGameObject.GetComponent<T>();

        if (component != null)
        {
          yield return childGameObject;
        }

        foreach (var go in childGameObject.Enumerate<T>())
        {
          yield return go;
        }
      }

    }

    public static System.Collections.Generic.IEnumerable<GameObject> Enumerate<T>(this UnityEngine.Component component) where T : Component
    {
      return component.gameObject.Enumerate<T>();
    }

    public static void SetAlphaRecirsive(this GameObject gameObject, float alpha)
    {
      // Only objects that carry a UIWidget change. Objects without one are still walked through,
      // so widgets below them also receive the alpha.
      UIWidget widget = gameObject.GetComponent<UIWidget>();
      if (widget != null)
      {
        widget.alpha = alpha;
      }

      foreach (Transform o in gameObject.transform)
      {
        SetAlphaRecirsive(o.gameObject, alpha);
      }

    }
  }
}
