using System;

using UnityEngine;
using System.Linq;

[AddComponentMenu("NGUI/Interaction/Key Navigation MultiLayer")]
public class UIKeyNavigationMultiLayer : UIKeyNavigation
{
    public int isDefaultSelect = 0;

    /// <summary>
    /// Get the object to the specified direction.
    /// </summary>
    protected override GameObject Get( Vector3 myDir, bool horizontal )
    {
        if(UIKeyboardCtrlManager.isLockArrowKey == false)
        {
            Vector3 myCenterPos = GetCenter( gameObject );
            return _Get( myDir, myCenterPos, horizontal );
        }

        // While arrow keys are locked, this object is returned instead of a neighbour.
        return gameObject;
    }//end func Get

    protected GameObject _Get( Vector3 myDir, Vector3 testCenterPos, bool horizontal )
    {
        Vector3 myCenter = testCenterPos;
        Transform myTrans = transform;
        myDir = myTrans.TransformDirection( myDir );

        // An object must be somewhat aligned with the direction we're trying to move in
        float dot = 0.707f;

        // The object must be the closest one to us
        float min = float.MaxValue;
        GameObject closest = null;

        for(int i = 0; i < list.size; ++i)
        {
            UIKeyNavigation nav = list[i];
            if(nav == this)
                continue;

            Vector3 val = GetCenter( nav.gameObject ) - myCenter;
            float dist = Vector3.Dot( myDir, val.normalized );

            // 0.707 is about cos 45°, so only controls within 45° of the direction qualify.
            if(dist < dot)
                continue;

            // Transition from world space to local space greatly speeds up the magnitude calculation.
            val = myTrans.InverseTransformDirection( val );

            // Prefer the element that's most aligned to where we are. The poorer the alignment the higher the influence.
            if(horizontal) val.y *= 2f;
            else val.x *= 2f;

            // See if this direction is closer than anything else
            float mag = val.sqrMagnitude;
            // With y weighted, horizontal offset (3,2) scores 9+16=25 and loses to (4,0) at 16.
            // Ties go to the later list entry.
            if(mag > min) continue;

            //check if we can look up object
            Vector3 testPos = _getColliderBoxCenter( nav.gameObject );
            Camera cam = UICamera.mainCamera;
            // With no UI camera the cover test is skipped, and the nearest aligned control wins.
            if(cam != null)
            {
                testPos = cam.WorldToScreenPoint( testPos );
                RaycastHit hitInfo;

                if(!UICamera.Raycast( testPos, out hitInfo ))
                    continue;

                if(nav.gameObject.GetComponent<BoxCollider>() == null)
                    continue;

                // A candidate counts only if the ray through its collider center hits its own
                // collider first, so controls covered by anything else are skipped.
                if(hitInfo.collider == null || nav.gameObject.collider == null || !nav.gameObject.collider.Equals( hitInfo.collider ))
                    continue;
            }
            closest = nav.gameObject;
            min = mag;
        }
        // Null when no control qualifies.
        return closest;
    }//end func _Get

    protected Vector3 _getColliderBoxCenter( GameObject go )
    {
        BoxCollider boxCollider = go.GetComponent<BoxCollider>();
        if(boxCollider != null)
        {
            Vector3 colliderCenter = boxCollider.bounds.center;
            return colliderCenter;
        }
        // Without a BoxCollider, the transform position is used.
        return go.transform.position;
    }//end func _getColliderBoxCenter

    /// <summary>
    /// Highlight this object when selected.
    /// </summary>
    public void OnSelect( bool selected )
    {
        if(selected)
        {
            Vector3 colliderCenter = _getColliderBoxCenter( gameObject );
            if(UIKeyboardCtrlManager.handleUI)
            {
                UIKeyboardCtrlManager.handleUI.transform.position = colliderCenter;
            }
        }
    }//end func OnSelect

    public void getNearestButton( Vector3 pos )
    {

    }


}//end class UIKeyNavigationMultiLayer
