/*
 * Callbacks for brick removal, detected collisions and a chosen target's start and end points.
 */
using UnityEngine;

public delegate void BrickRemovedHandler();
public delegate void OnCollisionDetectedHandler(GameObject gameObject);
public delegate void OnTargetSelectedHandler(Vector3 start_w_point, Vector3 end_w_point);
