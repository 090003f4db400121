/*
 * Shows on-screen indicators for threats to the player and for hits the player takes. Static lists
 * hold the registered target objects and the enabled instances, and the static Register,
 * Unregister and NotifiHit calls pass each event to every enabled instance. Each instance keeps
 * its own map from target to notification widget. An instance that starts later builds
 * notifications in Start for every target already registered. A hit either shows a random blood
 * splatter with a light, fog and background tint that fades back (when bloodSplatters is set), or
 * spawns a directional hit widget limited in count and angular spacing.
 */
using ExtensionMethods;

using UnityHelpers;

using UnityEngine;
using System;
using System.Collections.Generic;

using TestFlight;

public class AttackNotifications:MonoBehaviour {

    /// <summary>
    /// Shared by all instances, so targets registered before an instance is enabled still get
    /// notifications in its Start; any OnDisable empties it.
    /// </summary>
    private readonly static List<GameObject> _enemies = new List<GameObject>();
    /// <summary>
    /// A negative timeToDisappear leaves a new widget's own default in place; for a target that is
    /// already tracked, the value is assigned as given.
    /// </summary>
    public static void RegisterEnemyGameObject(GameObject gameObject, float timeToDisappear = -1) {
        _enemies.Add(gameObject);
        if (_instances != null) {
            foreach (var i in _instances) {
                i.CreateNotificationForEnemyGameObject(gameObject, timeToDisappear);
            }
        }
    }

    public static void UnregisterEnemyGameObject(GameObject gameObject) {
        _enemies.Remove(gameObject);
        if (_instances != null) {
            foreach (var i in _instances) {
                i.RemoveNotificationForEnemyGameObject(gameObject);
            }
        }
    }

    /// <summary>
    /// Passing hit as false reaches the splatter path, where it gives a gray, weaker tint and shows
    /// no splatter image.
    /// </summary>
    public static void NotifiHitFromPosition(Vector3 position, bool hit = true) {
        if (_instances != null) {
            foreach (var i in _instances) {
                i.InternalNotifiHitFromPosition(position, hit);
            }
        }
    }

    private static System.Action<GameObject> ow;

    /// <summary>
    /// Created on the first OnEnable and null before that, which is why every static method checks
    /// it.
    /// </summary>
    static List<AttackNotifications> _instances;
    Camera _camera;
    /// <summary>
    /// Maps each registered target to its notification instance; it is rebuilt on every OnEnable,
    /// so a re-enabled instance starts empty.
    /// </summary>
    Dictionary<GameObject, GameObject> _notifications;
    /// <summary>
    /// Keyed by the normalized 2D screen direction of each hit, so the keys also serve as the set
    /// of directions already on screen.
    /// </summary>
    Dictionary<Vector3, GameObject> _hitNotifications;
    public GameObject[] HitNotificationPrefabs;

    public GameObject NotificationPrefabForShoot;
    public GameObject NotificationPrefabForGrenade;

    public GameObject bloodSplatters = null;

    public GameObject cameraWithClearGo = null;

    public string lightName = string.Empty;

    Color orgColor;
    float orgIntensity;
    Color orgFogColor;
    Color orgClearColor;

    Light aLight = null;

    public Camera PlayerCamera;

    /// <summary>
    /// Also caps the number of directional hit widgets when splatters are not used.
    /// </summary>
    public int MaxCountOfBloodSplattersOnScreen = 5;

    /// <summary>
    /// In degrees: a new hit widget is skipped if its screen direction is within this angle of any
    /// direction already shown.
    /// </summary>
    public float MinAngleDifferenceToAddNewBloodSplatters = 20;

    public void Start() {
        foreach (var target in _enemies) {
            CreateNotificationForEnemyGameObject(target, -1);
        }

        // The original light, fog and clear colors are recorded only when splatters are used,
        // because only that path tints them and lerps back to these saved values.
        if (bloodSplatters != null) {
            var go = GameObject.Find(lightName);
            if (go != null) {
                aLight = go.GetComponent<Light>();
            }

            // When bloodSplatters is set, cameraWithClearGo and a Light on the object named
            // lightName are required, since both are read here without a check.
            Camera cameraWithClear = cameraWithClearGo.GetComponent<Camera>();

            orgColor = aLight.color;
            orgIntensity = aLight.intensity;
            orgFogColor = RenderSettings.fogColor;
            orgClearColor = cameraWithClear.backgroundColor;
        }
    }

    public void Update() {
    }

    void OnEnable() {
        if (_instances == null) {
            _instances = new List<AttackNotifications>();
        }
        // Registering on enable lets static notifications reach this instance as soon as it is
        // active.
        _instances.Add(this);

        _notifications = new Dictionary<GameObject, GameObject>();
        _hitNotifications = new Dictionary<Vector3, GameObject>();
    }

    void OnDisable() {
        _instances.Remove(this);

        // Passes removeFromDict as false because removing keys while enumerating a Dictionary
        // throws; the widgets are only hidden here.
        foreach (var target in _notifications.Keys) {
            RemoveNotificationForEnemyGameObject(target, false);
        }
        // This empties the shared target list for every instance, not just this one.
        _enemies.Clear();

        foreach (var obj in _hitNotifications.Values) {
            Destroy(obj);
        }
        _hitNotifications.Clear();
    }

    /// <summary>
    /// Chooses the prefab by component. A GrenadeExplosion gets the grenade prefab with a zero
    /// offset. An Enemy gets the shoot prefab, its centerOffset, and removal once visible. Anything
    /// else is logged and ignored.
    /// </summary>
    void CreateNotificationForEnemyGameObject(GameObject gameObject, float timeToDisappear = -1) {
        if (!_notifications.ContainsKey(gameObject)) {
            var explosion = gameObject.GetComponent<GrenadeExplosion>();
            var enemy = gameObject.GetComponent<Enemy>();

            GameObject prefab = null;
            var visibleTimeout = false;
            Vector3 centerOffset;
            if (explosion != null) {
                prefab = NotificationPrefabForGrenade;
                centerOffset = new Vector3(0, 0, 0);
            } else if (enemy != null) {
                prefab = NotificationPrefabForShoot;
                // A shooter's notification is removed as soon as its widget reports the target
                // visible; a grenade's notification stays until timeout or destruction.
                visibleTimeout = true;
                centerOffset = enemy.centerOffset;
            } else {
                TestFlightUnity.PassCheckpointWithLogError("Invalid target.");
                return;
            }

            var instance = (GameObject)Instantiate(prefab);
            if (instance == null) {
                TestFlightUnity.PassCheckpointWithLogError("Can't create notification from prefab '"+prefab.name+"'.");
                return;
            }

            var uiWidget = instance.GetComponent<AttackNotificationWidget>();
            if (uiWidget == null) {
                TestFlightUnity.PassCheckpointWithLogError("Invalid prefab. Prefasb '"+prefab.name+"' doesn't contain AttackNotificationWidget component.");
                Destroy(instance);
                return;
            }

            if (visibleTimeout) {
                uiWidget.onVisibleAction = (AttackNotificationWidget w)=>{
                    RemoveNotificationForEnemyGameObject(w.Target);
                };
            }
            // Each callback goes through RemoveNotificationForEnemyGameObject, which drops the map
            // entry and hides the widget.
            uiWidget.onTimeout = (AttackNotificationWidget w)=>{
                RemoveNotificationForEnemyGameObject(w.Target);
            };
            uiWidget.onTargetDestroy = (AttackNotificationWidget w)=>{
                RemoveNotificationForEnemyGameObject(w.Target);
            };

            uiWidget.SetCamera(PlayerCamera);
            if (timeToDisappear >= 0) {
                uiWidget.timeToDisappear = timeToDisappear;
            }
            uiWidget.centerOffset = centerOffset;
            uiWidget.Target = gameObject;
            uiWidget.Show();

            // Copies the prefab's parent and local transform so the copy appears where the prefab
            // sits in the UI hierarchy.
            instance.transform.parent = prefab.transform.parent;
            instance.transform.localPosition = prefab.transform.localPosition;
            instance.transform.localScale = prefab.transform.localScale;
            instance.transform.localRotation = prefab.transform.localRotation;
            instance.SetActive(true);

            // The entry is added only after setup succeeds, so a failed creation leaves nothing in
            // the map.
            _notifications.Add(gameObject, instance);
        }
        else {
            // For a target already tracked, the existing widget's timeToDisappear is overwritten,
            // even with a negative value. If its notification was destroyed (Unity null), the
            // entry is dropped and no new widget is created.
            var notification = _notifications[gameObject];
            if (notification != null) {
                var widget = notification.GetComponent<AttackNotificationWidget>();
                widget.timeToDisappear = timeToDisappear;
            } else {
                _notifications.Remove(gameObject);
            }
        }
    }

    /// <summary>
    /// Ignores null or unknown targets. It hides the widget instead of destroying it, and an entry
    /// whose notification is already destroyed stays in the map.
    /// </summary>
    void RemoveNotificationForEnemyGameObject(GameObject gameObject, bool removeFromDict = true) {
        if (gameObject == null || _notifications == null || !_notifications.ContainsKey(gameObject)) {
            return;
        }

        GameObject notification = _notifications[gameObject];
        if (notification != null) {
            if (removeFromDict) {
                _notifications.Remove(gameObject);
            }

            notification.GetComponent<AttackNotificationWidget>().Hide();
        }
    }

    void InternalNotifiHitFromPosition(Vector3 position, bool hit = true) {
        // With splatters configured, every hit goes to the splatter effect and no directional
        // widget is created.
        if (bloodSplatters != null) {
            ShowRandomBloodSplatter(hit);

            return;
        }

        if (_hitNotifications.Count >= MaxCountOfBloodSplattersOnScreen) {
            return;
        }

        var myTransform = PlayerCamera.transform;
        var myPosition = myTransform.position;
        // In camera space, x and y are the sideways and vertical offsets the player sees, and
        // normalizing keeps only the direction. For example, a source at camera-local (4, 1, z)
        // gives about (0.97, 0.24).
        var direction = myTransform.InverseTransformDirection(position - myPosition);
        var positionOnScreen = new Vector2(direction.x, direction.y).normalized;

        // With a minimum of 20, a hit 15 degrees from a shown direction is dropped, while one 25
        // degrees away is added.
        foreach(var shootDirection in _hitNotifications.Keys) {
            var angle = Vector2.Angle(shootDirection, positionOnScreen);

            if (angle < MinAngleDifferenceToAddNewBloodSplatters) {
                return;
            }
        }

        var prefab = HitNotificationPrefabs[(int)(UnityEngine.Random.value * (HitNotificationPrefabs.Length - 1))];
        var obj = Instantiate(prefab) as GameObject;
        var widget = obj.GetComponent<HitNotificationWidget>();
        widget.SetCamera(PlayerCamera);
        widget.hitSourcePosition = position;
        widget.Show();
        // The widget hides itself on timeout, and onRemove then deletes its key, freeing the slot
        // for the count and angle checks.
        widget.onTimeout = (GameObject w)=>{
            w.GetComponent<HitNotificationWidget>().Hide();
        };
        widget.onRemove = (GameObject a)=>{
            _hitNotifications.Remove(positionOnScreen);
        };

        obj.transform.parent = prefab.transform.parent;
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.transform.localRotation = prefab.transform.localRotation;
        obj.transform.localScale = prefab.transform.localScale;
        obj.SetActive(true);

        // While the minimum angle is above zero, an identical key cannot reach this Add, because
        // an angle of 0 returns earlier.
        _hitNotifications.Add(positionOnScreen, obj);
    }

    /// <summary>
    /// Toggles each direct child of bloodSplatters.
    /// </summary>
    private void MakeAllBloodSplattersActive(bool active) {
        if (bloodSplatters != null) {
            foreach (Transform child in bloodSplatters.transform) {
                child.gameObject.SetActive(active);
            }
        }
    }

    /// <summary>
    /// Holds the fading tint action that is running, or null when none is; the final Call step sets
    /// it back to null.
    /// </summary>
    UnityHelpers.Action currentBloodAction;
    void ShowRandomBloodSplatter(bool hit = true) {
        // While immortal, the player gets no splatter and no tint.
        if (UnityHelpers.MonoSingleton<PlayerManager>.instance.playerHealth.HasImmortal) {
            return;
        }

        if (bloodSplatters != null) {
            // A miss never interrupts a tint that is already fading.
            if (currentBloodAction != null && !hit) {
                return;
            }

            // Hides every splatter first so at most one is visible; after a miss, none remains.
            MakeAllBloodSplattersActive(false);

            var childCount = bloodSplatters.transform.childCount;
            if (childCount > 0 && hit) {
                // Range with int arguments excludes the maximum, so any index from 0 to childCount
                // - 1 can be picked.
                var child1 = UnityEngine.Random.Range(0, childCount);

                var child = bloodSplatters.transform.GetChild(child1);

                child.gameObject.SetActive(true);

                var script_UISmoothShowAndHide = child.GetComponent<UISmoothShowAndHide>();
                script_UISmoothShowAndHide.Show();
            }

            if (cameraWithClearGo == null || aLight == null) {
                return;
            }

            Camera cameraWithClear = cameraWithClearGo.GetComponent<Camera>();

            // The running fade is aborted before a new tint starts, so only one action writes the
            // light and colors at a time.
            if (currentBloodAction != null) {
                currentBloodAction.Abort();
                currentBloodAction = null;
            }

            Color tintColor = hit ? Color.red : Color.gray;
            float tintIntensity = hit ? 1.0f : 0.3f;
            
            aLight.color = tintColor;
            aLight.intensity = tintIntensity;
            RenderSettings.fogColor = tintColor;
            cameraWithClear.backgroundColor = tintColor;
            // The rate passed in is the t of each lerp: at 0 the tint holds, and at 1 the values
            // saved in Start are back. For example, at 0.5 after a hit, intensity is halfway
            // between 1.0 and orgIntensity.
            currentBloodAction = new Sequence(new UpdateValue(0, 1, 0.9f, (timeRate) => {
                aLight.color = Color.Lerp(tintColor, orgColor, timeRate);
                aLight.intensity = Mathf.Lerp(tintIntensity, orgIntensity, timeRate);
                RenderSettings.fogColor = Color.Lerp(tintColor, orgFogColor, timeRate);
                cameraWithClear.backgroundColor = Color.Lerp(tintColor, orgClearColor, timeRate);
            }, false),
            new Call(() => { currentBloodAction = null; })
            );

            // On abort, every value snaps straight back to what Start saved.
            currentBloodAction.onAbort = () => {
                aLight.color = orgColor;
                aLight.intensity = orgIntensity;
                RenderSettings.fogColor = orgFogColor;
                cameraWithClear.backgroundColor = orgClearColor;

            };
            // The action runs on this component's GameObject.
            currentBloodAction.Start(gameObject);
        }
    }
}
