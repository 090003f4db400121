/*
 * Activates and deactivates configured objects through named events. Awake registers, for each
 * config with both event names and a target object, a callback that enables the object and another
 * that disables it; OnDestroy unregisters the same delegate instances and clears them. Configs
 * missing either name or the object are skipped entirely.
 */
using System;
using UnityEngine;

public class EventActivator : MonoBehaviour
{
    [Serializable]
    public class ActivationConfig
    {
        public GameObject go;
        public string enableEventName = string.Empty;
        public string disableEventName = string.Empty;
        /// <summary>
        /// The delegates are stored so the same instances can be passed to Unregister; they are not
        /// serialized and exist only between Awake and OnDestroy.
        /// </summary>
        [NonSerialized]
        public EvtDelegate enableCallback;
        [NonSerialized]
        public EvtDelegate disableCallback;
    }

    public ActivationConfig[] configs;
    void Awake()
    {
        this.RegisterEvents();
    }
    void OnDestroy()
    {
        this.UnregisterEvents();
    }
    private void RegisterEvents()
    {
        if (this.configs != null)
        {
            for (int i = 0; i < this.configs.Length; ++i)
            {
                ActivationConfig config = this.configs[i];
                if (config != null)
                {
                    if (!string.IsNullOrEmpty(config.enableEventName)
                        && !string.IsNullOrEmpty(config.disableEventName))
                    {
                        if (config.go != null)
                        {
                            // The closures capture the config, so config.go is read when the event
                            // fires, not when it is registered.
                            config.enableCallback = () =>
                            {
                                config.go.SetActive(true);
                            };
                            config.disableCallback = () =>
                            {
                                config.go.SetActive(false);
                            };
                            EvtBase<EvtDelegate>.Register(config.enableEventName, config.enableCallback);
                            EvtBase<EvtDelegate>.Register(config.disableEventName, config.disableCallback);
                        }
                    }
                }
            }
        }

    }
    private void UnregisterEvents()
    {
        if (this.configs != null)
        {
            for (int i = 0; i < this.configs.Length; ++i)
            {
                ActivationConfig config = this.configs[i];
                if (config != null)
                {
                    if (!string.IsNullOrEmpty(config.enableEventName)
                        && !string.IsNullOrEmpty(config.disableEventName))
                    {
                        // Only configs that were registered have a callback, so those that were
                        // skipped are never unregistered.
                        if (config.enableCallback != null)
                        {
                            EvtBase<EvtDelegate>.Unregister(config.enableEventName, config.enableCallback);
                            EvtBase<EvtDelegate>.Unregister(config.disableEventName, config.disableCallback);
                            config.enableCallback = null;
                            config.disableCallback = null;
                        }
                    }
                }
            }
        }
    }
}
