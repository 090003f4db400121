/*
 * A component that owns an ordered list of WayPoint assets forming an enemy route. It destroys
 * those waypoints when it is destroyed, can swap one command for another across all points, and
 * reports whether any point uses a given command.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPath : MonoBehaviour
{
    [SerializeField] public List<WayPoint> _points = new List<WayPoint>();

    public List<WayPoint> Points
    {
        get { return _points; }
    }

    void OnDestroy()
    {
        if (_points != null && _points.Count > 0)
        {
            foreach (WayPoint point in _points)
            {
                point.Destroy();
            }
            _points.Clear();
        }
    }

    public void ChangeWaypoints(EnemyCommandCustom originalCommand, EnemyCommandCustom replacedTo)
    {
        // Builds copies instead of editing in place. The old WayPoint objects leave the list
        // without being destroyed, and copies keep the same command reference unless it matches
        // originalCommand.
        List<WayPoint> newWaypoints = new List<WayPoint>(_points.Count);
        foreach (WayPoint point in _points)
        {
            WayPoint newPoint = point.Copy();
            if (point.command == originalCommand)
            {
                DDebug.LogWarning("Replacing command");
                newPoint.command = replacedTo;
            }
            newWaypoints.Add(newPoint);    
        }

        _points = newWaypoints;
    }
    
    public bool HasSpecificAction(EnemyCommandCustom command)
    {
        foreach (WayPoint point in _points)
        {
            if (point.command == command)
            {
                return true;
            }
        }

        return false;
    }
}
