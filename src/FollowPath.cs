using PathCreation;
using UnityEngine;

/// <summary>
/// Moves this transform along a PathCreator path at speed units per second and broadcasts the
/// distance travelled.
/// </summary>
public class FollowPath : MonoBehaviour
{
    public PathCreator pathCreator;
    public EndOfPathInstruction endOfPathInstruction;
   
  
    [SerializeField]
    private float speed = 0;
    private float distanceTravelled;

    /// <summary>
    /// dis is the start distance along the path. The path is read right after the null check, so
    /// creator must not be null.
    /// </summary>
    public void Init(PathCreator creator, float dis = 0)
    {
        // A path followed before stops notifying this follower.
        if (pathCreator != null) pathCreator.pathUpdated -= OnPathChanged;
        pathCreator = creator;

        if (pathCreator != null)
        {
            // Subscribed to the pathUpdated event so that we're notified if the path changes during the game
            pathCreator.pathUpdated += OnPathChanged;
        }

        distanceTravelled = dis;
        // Places the object at once so it does not sit at its old position for the first frame.
        transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
        transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled, endOfPathInstruction);
    }

    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }

    void Update()
    {
        if (pathCreator != null)
        {
            // With the default speed of 0 the object stays put until SetSpeed is called.
            distanceTravelled += speed * Time.deltaTime;
            transform.position = pathCreator.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
            transform.rotation = pathCreator.path.GetRotationAtDistance(distanceTravelled, endOfPathInstruction);
            // Event "310" carries the accumulated distance, which keeps growing past the path
            // length; endOfPathInstruction decides how the position wraps or stops.
            Singleton<EventDispatcher>.Instance.DispatchEvent("310", distanceTravelled);
        }
    }

    void OnDestroy()
    {
        if (pathCreator != null) pathCreator.pathUpdated -= OnPathChanged;
    }

    // If the path changes during the game, update the distance travelled so that the follower's position on the new path
    // is as close as possible to its position on the old path
    void OnPathChanged()
    {
        distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath(transform.position);
    }
}
