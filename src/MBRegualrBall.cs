/*
 * A ball that records its local position on every physics step, can switch between its original
 * color and a ping-pong color, and can be turned to a new direction while keeping its speed.
 */
using UnityEngine;

public class MBRegualrBall : MonoBehaviour, IBall
{

    Renderer _renderer;
    Color _original_color;
    bool _is_ping_pong;
    Vector3 _last_local_pos;
    Rigidbody _rgd_bd;

    void Awake()
    {
        _renderer = GetComponent<Renderer>();
        _renderer.material.SetFloat("_Metallic", 0.5f);
        _renderer.material.SetFloat("_Glossiness", 1.0f);
        // Captured after the material setup, so SetPingPong(false) restores exactly this color.
        _original_color = _renderer.material.color;
        _rgd_bd = GetComponent<Rigidbody>();
    }

    void Start () {
        _last_local_pos = this.transform.localPosition;
    }

    void Update () {
	
	}

    void FixedUpdate()
    {
        // FixedUpdate runs before the physics step, so collision callbacks that read
        // GetLastLocalPosition see where the ball was before that step moved it.
        _last_local_pos = this.transform.localPosition;
    }

    public void SetPingPong(bool flag)
    {
        _is_ping_pong = flag;
        if(flag)
            _renderer.material.color = DataCenter.Instance.PING_PONG_COLOR;
        else
            _renderer.material.color = _original_color;
    }

    public bool IsPingPong()
    {
        return _is_ping_pong;
    }

    public Vector3 GetLastLocalPosition()
    {
        return _last_local_pos;
    }

    public void SetDirection(Vector3 direction)
    {
        // For example, a velocity of (3,4,0) has speed 5; direction (0,2,0) normalizes to (0,1,0)
        // and gives (0,5,0). A zero direction normalizes to zero and stops the ball.
        float vel = _rgd_bd.velocity.magnitude;
        Vector3 dir = direction.normalized;
        _rgd_bd.velocity = dir * vel;
    }

}
