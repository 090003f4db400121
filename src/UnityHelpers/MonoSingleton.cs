using UnityEngine;

namespace UnityHelpers
{
  /// <summary>
  /// Single-instance base: the instance getter finds an existing T in the scene or creates a
  /// GameObject carrying one.
  /// </summary>
  public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton
  <T>
  {
    protected static T self;

    public static T instance
    {
      get
      {
        ProvideInstance();
        return self;
      }
    }

    public static void ProvideInstance()
    {
      if (self == null)
      {
        self = FindObjectOfType(typeof (T)) as T;
        if (self == null)
        {
          // Creating the GameObject with T attached runs Awake immediately, which sets self and
          // calls Init before this assignment.
          self = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
          if (self == null)
          {
            // call in case of error TestFlight:
            TestFlightUnity.PassCheckpointWithLogError(
              "Problem during the creation of " + typeof (T));
          }
        }
      }
    }

    void Awake()
    {
      if (self == null)
      {
        // A second T in the scene does not replace self, yet Init is still called on self each
        // time another instance wakes.
        self = this as T;
      }

      self.Init();
    }

    public virtual void Init()
    {
    }

    protected virtual void OnApplicationQuit()
    {
      // release reference on exit
      self = null;
    }

    // should use this method in test only because static fields values do not
    // reset on unity test level reload.
    public static void DestroyInstance()
    {
      self = null;
    }

    public static bool exists
    {
      get
      {
        return (self != null);
      }
    }
  }
}
