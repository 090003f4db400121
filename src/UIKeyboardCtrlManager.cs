/*
 * Static helpers for keyboard or controller navigation of the UI. They choose the selected button
 * through the UI camera, optionally after a delay, and keep a pointer object and a menu flag.
 * setDefaultButton scans the registered key-navigation entries, keeps those whose collider the
 * raycast at its center returns, and picks the one with the highest default priority. The instance
 * methods Get and _Get find the nearest entry in a direction from this object.
 */
using UnityEngine;

public class UIKeyboardCtrlManager : MonoBehaviour {

    public static string usingCamera = string.Empty;
    /// <summary>
    /// When true, selectDefaultButton, setSelectButtonDelay and setDefaultButton return without
    /// changing the selection. setSelectButton ignores it.
    /// </summary>
    public static bool isLockArrowKey = false;
    public static GameObject handleUI = null;
    private static bool _isInMenu = false;

    public static void setSelectButton(GameObject toBtn)
    {
        if (toBtn)
        {
            UICamera.selectedObject = toBtn;
        }
    }

    public static void setSelectButtonDelay(GameObject toBtn, float delayTime)
    {
        if (isLockArrowKey)
            return;

        if (toBtn)
        {
            if (delayTime.Equals(0.0f))
            {
                UICamera.selectedObject = toBtn;
            }
            else
            {
                UnityHelpers.Delayed.Call(delayTime, () => {
                    UICamera.selectedObject = toBtn;
                }, null);
            }
        }
    }

    public static void hideUIPointer()
    {
        if (handleUI != null)
        {
            // Moves the pointer to x 1000 instead of deactivating it.
            handleUI.transform.position = new Vector3(1000,0,0);
        }
    }

    /// <summary>
    /// The scan runs only when the delay ends, so it sees entries and colliders as they are then,
    /// not at call time. The lock is checked again at that point.
    /// </summary>
    public static void selectDefaultButton(float delayTime = (0.1f))
    {
        if (isLockArrowKey)
        {
            return;
        }

        if (delayTime.Equals(0.0f))
        {
            setDefaultButton();
        }
        else
        {
            UnityHelpers.Delayed.Call(delayTime, () => {
                setDefaultButton();
            }, null);
        }
    }

    protected GameObject Get(Vector3 myDir, bool horizontal)
    {
        Vector3 v1 = GetCenter(gameObject);

        return _Get(myDir, v1, horizontal);
    }

    protected GameObject _Get(Vector3 myDir, Vector3 testCenterPos, bool horizontal)
    {
        Vector3 v1 = testCenterPos;
        Transform t1 = transform;
        // myDir is given in this object's local space and turned into world space. The offsets are
        // turned back into local space below for the axis weighting.
        myDir = t1.TransformDirection(myDir);
        float smallest = float.MaxValue;
        GameObject go = null;
        for (var i = 0; i < UIKeyNavigation.list.size; i++)
        {
            UIKeyNavigation nav = UIKeyNavigation.list[i];
            Vector3 v2 = GetCenter(nav.gameObject) - v1;
            float dot = Vector3.Dot(myDir, v2.normalized);

            // 0.707 is about cos 45 degrees, so only candidates within 45 degrees of the direction
            // are kept.
            if (dot < 0.707f)
                continue;

            v2 = t1.InverseTransformDirection(v2);

            // Doubling the off-axis component makes sideways offset cost more. Moving right, a
            // local offset of (3,1) scores 9+4=13 instead of 10.
            if (horizontal)
            {
                v2.y *= 2.0f;
            }
            else
            {
                v2.x *= 2.0f;
            }

            float sqrDist = v2.sqrMagnitude;

            // A candidate at the same distance as the current best still passes, so a later entry
            // replaces an earlier one.
            if (sqrDist > smallest)
                continue;

            // Only entries that pass the top-window raycast can become the result.
            if (!isInTopWindow(nav))
                continue;

            go = nav.gameObject;
            smallest = sqrDist;
        }

        return go;
    }

    // 判断给定的按钮，是否在屏幕最上面的
    private static bool isInTopWindow(UIKeyNavigation nav)
    {
        if (nav == null)
            return false;

        return isGameObjectInTopWindow(nav.gameObject);
    }

    public static bool isGameObjectInTopWindow(GameObject obj)
    {
        if (obj == null)
            return false;

        // 取得center的位置
        Vector3 centerLocalPosition = _getColliderBoxCenter(obj);
        Camera mainCamera = UICamera.mainCamera;
        if (mainCamera != null)
        {
            // The world-space collider center is projected to screen coordinates so
            // UICamera.Raycast can test that point.
            centerLocalPosition = mainCamera.WorldToScreenPoint(centerLocalPosition);

            RaycastHit hit;
            if (UICamera.Raycast(centerLocalPosition, out hit) == false)
                return false;

            // An object without a BoxCollider is rejected even when the ray hits something.
            if (obj.GetComponent<BoxCollider>() == null)
                return false;

            // The object counts as on top only when its own collider is the one the raycast
            // returns, so another collider covering that point makes this false.
            if (hit.collider == null ||
                obj.collider == null ||
                obj.collider.Equals(hit.collider) == false)
            {
                return false;
            }
            return true;
        }
        // With no main UI camera, nothing counts as on top.
        return false;
    }

    protected static Vector3 _getColliderBoxCenter(GameObject go)
    {
        BoxCollider boxCollider = go.GetComponent<BoxCollider>();

        if (boxCollider != null)
        {
            // get boxCollider's center position in world space
            Vector3 centerWorldPosition = boxCollider.bounds.center;
            return centerWorldPosition;
        }

        return go.transform.position;
    }

    protected Vector3 GetCenter(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();

        if (w != null)
        {
            Vector3[] corners = w.worldCorners;
            // Corners 0 and 2 are opposite corners, so their midpoint is the widget center.
            return (corners[0] + corners[2]) * 0.5f;
        }

        return go.transform.position;
    }

    public static void setHandPointUI(GameObject uiPoint)
    {
        if(uiPoint)
        {
            handleUI = uiPoint;
        }
    }

    private static void setDefaultButton()
    {
        if (isLockArrowKey)
        {
            return;
        }

        GameObject btn = null;
        int selectItem = 0;
        for (var i = 0; i < UIKeyNavigation.list.size; i++)
        {
            UIKeyNavigation nav = UIKeyNavigation.list[i];
            if (nav != null &&
                nav.gameObject != null &&
                isInTopWindow(nav))
            {
                // The first on-top entry is taken, scored by isDefaultSelect if it is multi-layer
                // and 0 otherwise. A later multi-layer entry replaces it only with a strictly
                // higher score, so scores 0, 2, 2 pick the second. Plain entries after the first
                // never win.
                if (btn == null)
                {
                    btn = nav.gameObject;

                    UIKeyNavigationMultiLayer tmp = nav as UIKeyNavigationMultiLayer;
                    if (tmp != null)
                    {
                        selectItem = tmp.isDefaultSelect;
                    }
                }
                else
                {
                    UIKeyNavigationMultiLayer tmp1 = nav as UIKeyNavigationMultiLayer;
                    if (tmp1 != null)
                    {
                        if (selectItem < tmp1.isDefaultSelect)
                        {
                            selectItem = tmp1.isDefaultSelect;
                            btn = nav.gameObject;
                        }
                    }
                }
            }
        }

        // If no entry is on top, the current selection is left unchanged.
        if (btn != null)
        {
            setSelectButton(btn);
        }
    }

    public static void setInMenu(bool isIn)
    {
        // This class only stores and returns this flag.
        _isInMenu = isIn;
    }

    public static bool isInMenu()
    {
        return _isInMenu;
    }
}
