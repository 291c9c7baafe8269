/*
 * A UnityEvent whose listeners receive a RaycastHit argument.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityEventWithRaycastHit : UnityEvent<RaycastHit>
{
}
