/*
 * Static helpers for swapping references and casting rays along segments in 3D and 2D.
 */
using UnityEngine;

public static class UnityUtility
{
    public static void Exchange<T>(ref T elementA, ref T elementB) where T : class 
    {
        var temp = elementA;
        elementA = elementB;
        elementB = temp;
    }

    public static RaycastHit Raycast(Vector3 origin, Vector3 destination, int layerMask = Physics.DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
		RaycastHit hit;
		// The ray is limited to the distance between the points, so only hits on that segment
		// count; with no hit, the returned struct stays default, with a null collider.
		Physics.Raycast(origin, destination - origin, out hit, (origin - destination).magnitude, layerMask, queryTriggerInteraction);
		return hit;
    }

    public static bool Raycast2D(Vector2 origin, Vector2 destination, int layerMask = Physics2D.DefaultRaycastLayers)
    {
        // The RaycastHit2D result converts to true only when something was hit.
        return Physics2D.Raycast(origin, destination - origin, (origin - destination).magnitude, layerMask);
    }

}
