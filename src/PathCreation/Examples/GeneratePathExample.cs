using UnityEngine;

namespace PathCreation.Examples {
    // Example of creating a path at runtime from a set of points.
    [RequireComponent (typeof (PathCreator))]
    public class GeneratePathExample : MonoBehaviour {

        public Transform[] waypoints;
        public bool closedLoop = true;

        void Start () {
            // With an empty waypoints array no path is built, so the PathCreator keeps the path it
            // already had.
            if (waypoints.Length > 0) {
                // Create a new bezier path from the waypoints.
                BezierPath bezierPath = new BezierPath (waypoints, closedLoop, PathSpace.xyz);
                GetComponent<PathCreator> ().bezierPath = bezierPath;
            }
        }
    }
}
