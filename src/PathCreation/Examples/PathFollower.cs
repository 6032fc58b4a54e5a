using UnityEngine;

namespace PathCreation.Examples {
    public class PathFollower : MonoBehaviour {
        public PathCreator pathCreator;
        public EndOfPathInstruction endOfPathInstruction;
        public float speed = 5;
        float distanceTravelled;

        void Start () {
            // Assigning pathCreator after Start still moves the follower but never subscribes it
            // to path changes.
            if (pathCreator != null) {
                // Subscribed to the pathUpdated event so that we're notified if the path changes during the game
                pathCreator.pathUpdated += OnPathChanged;
            }
        }

        void OnDestroy () {
            if (pathCreator != null) {
                pathCreator.pathUpdated -= OnPathChanged;
            }
        }

        void Update () {
            if (pathCreator != null) {
                // distanceTravelled only grows; endOfPathInstruction maps values past the path's
                // end back onto it. At speed 5 and 60 fps each frame adds about 0.083.
                distanceTravelled += speed * Time.deltaTime;
                transform.position = pathCreator.path.GetPointAtDistance (distanceTravelled, endOfPathInstruction);
                transform.rotation = pathCreator.path.GetRotationAtDistance (distanceTravelled, endOfPathInstruction);
            }
        }

        // If the path changes during the game, update the distance travelled so that the follower's position on the new path
        // is as close as possible to its position on the old path
        void OnPathChanged () {
            distanceTravelled = pathCreator.path.GetClosestDistanceAlongPath (transform.position);
        }
    }
}
