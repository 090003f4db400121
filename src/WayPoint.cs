/*
 * A waypoint asset carrying a command, a radius and a position. The position is stored relative to
 * its container EnemyPath when one is set, and Position converts to and from world space. Destroy
 * tears down the command and then the waypoint, and Copy makes a new instance that shares the same
 * command object.
 */
using UnityEngine;

public class WayPoint : ScriptableObject
{
    public EnemyCommandCustom command;
    public bool isSelected;
    public Vector3 position = Vector3.zero;
    public EnemyPath container;
    float radiusPrivate = 0.5f;
    public float radius
    {
        get { return radiusPrivate; }
        set { radiusPrivate = value; }
    }

    public Vector3 Position
    {
        get
        {
            // With the container at (10,0,0) and a stored (2,0,0), this returns (12,0,0); setting
            // (12,0,0) stores (2,0,0) again.
            return container == null ? position : container.gameObject.transform.position + position;
        }
        set
        {
            if (container == null)
            {
                position = value;
            }
            else
            {
                position = value - container.gameObject.transform.position;
            }
        }
    }
    
    
    public void Init()
    {
    }

    public void Destroy()
    {
        // Copies share this command, so destroying one waypoint destroys the command its copies
        // still reference.
        if (command)
        {
            command.Destroy();    
            command = null;
        }
        Destroy(this);
    }

    public WayPoint Copy()
    {
        WayPoint newPoint = CreateInstance<WayPoint>();
        newPoint.Init();
        newPoint.command = command;
        newPoint.container = container;
        // Must follow the container assignment, because the setter reads container when converting
        // the world point back to a stored offset.
        newPoint.Position = Position;
        newPoint.radius = radius;
        newPoint.name = name;
        return newPoint;
    }
}
