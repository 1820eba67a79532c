/*
 * A ball's ping-pong flag, its last local position and its direction.
 */
using UnityEngine;

public interface IBall
{
    void SetPingPong(bool flag);
    bool IsPingPong();
    Vector3 GetLastLocalPosition();
    void SetDirection(Vector3 direction);
}
