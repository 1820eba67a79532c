/*
 * Turns a mouse press and drag on this surface into an aim. While the button is held, it draws a
 * line from the shot start point to where the aim ray meets the left, right or top wall. It also
 * places a ball marker where a ball of the given radius would first touch something. Releasing
 * raises OnTargetSelected with the world start and end points. Init must supply the wall colliders
 * and sizes, while SetStartPoint and SetEnabled control where aiming begins and whether input is
 * accepted.
 */
using UnityEngine;


public class MBTragetSurface : MonoBehaviour {


    public GameObject line_path;
    public GameObject ball_indactor;

    private LineRenderer _line_render;
    private Renderer _ball_render;
    private bool _enabled;
    private bool _is_start;
    private Collider _l_wall_collider;
    private Collider _r_wall_collider;
    private Collider _t_wall_collider;
    private Vector2 _game_board_size;
    private Vector3 _world_start_p = new Vector3(0, 0, 0);
    private float _ball_w_radius;


	// Use this for initialization
	void Awake ()
    {
        _line_render = line_path.GetComponent<LineRenderer>();
        _ball_render = ball_indactor.GetComponent<Renderer>();

        // Both start hidden because _enabled is false until SetEnabled(true) is called.
        _ball_render.enabled = _line_render.enabled = _enabled;
	}

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
		
	}


    public event OnTargetSelectedHandler OnTargetSelected;


    public void Init(Collider l_wall, Collider r_wall, Collider t_wall, Vector2 game_board_size, float ball_world_radius, float ball_game_board_radius)
    {
        _l_wall_collider = l_wall;
        _r_wall_collider = r_wall;
        _t_wall_collider = t_wall;
        _game_board_size = game_board_size;
        _ball_w_radius = ball_world_radius;

        // The marker is sized to the ball's diameter in board units and kept thin in depth.
        ball_indactor.transform.localScale = new Vector3(ball_game_board_radius * 2, ball_game_board_radius * 2, 0.1f);
    }

    public void SetStartPoint(Vector3 world_start_p)
    {
        _world_start_p = world_start_p;
    }

    public void SetEnabled(bool flag)
    {
        _enabled = flag;
    }


    public void OnMouseDown()
    {
        if(!_enabled)
        {
            return;
        }

        _start();
        _updateLineAccordingMouse();
    }

    public void OnMouseDrag()
    {
        if (!_enabled)
        {
            return;
        }

        // Drag repeats the start step, so aiming still begins if the press happened while input
        // was disabled.
        _start();
        _updateLineAccordingMouse();
    }

    private void _start()
    {
        _is_start = true;

        _line_render.enabled = true;
        _ball_render.enabled = true;
    }

    private void _updateLineAccordingMouse()
    {
        Vector3 local_start = base.transform.InverseTransformPoint(_world_start_p);

        // The mouse is projected 10 units in front of the camera to get a world point.
        var w_mouse_point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f));        
        var local_end = _calcSurfaceEndPoint(w_mouse_point);


        // path scale may be different with board scale 
        var scale = line_path.transform.localScale.x;
        // Dividing by the path's x scale moves the points into the path's units, e.g. with scale 2
        // a local end of (4, 6, 0) becomes (2, 3, 0); the path is treated as uniformly scaled.
        local_start = new Vector3(local_start.x / scale, local_start.y / scale, local_start.z / scale);
        local_end = new Vector3(local_end.x / scale, local_end.y / scale, local_end.z / scale);

        _line_render.SetPosition(0, local_start);
        _line_render.SetPosition(1, local_end);

        _calcBallIndicationSurfacePoint(w_mouse_point);
    }



    public void OnMouseUp()
    {
        if(!_enabled || !_is_start)
        {
            return;
        }

        // Clearing the flag means a second release without a new press is ignored.
        _is_start = false;


        _line_render.enabled = false;
        _ball_render.enabled = false;

        if (this.OnTargetSelected != null)
        {
            var w_mouse_point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10.0f));
            // The end point is recomputed from the mouse position at release rather than reused
            // from the last drag.
            var local_end = _calcSurfaceEndPoint(w_mouse_point);

            this.OnTargetSelected(_world_start_p, this.transform.TransformPoint(local_end));
        }
    }

    private void _calcBallIndicationSurfacePoint(Vector3 w_mouse_point)
    {
        // world space
        Ray ray = new Ray(_world_start_p, w_mouse_point - _world_start_p);

        RaycastHit hit = new RaycastHit();

        // hit.point plus the radius along the normal is the centre of a ball resting against the
        // hit surface. If the cast hits nothing, hit keeps its zero point and normal, so the
        // marker goes to the origin before the height clamp.
        Physics.SphereCast(ray, _ball_w_radius, out hit);

        Vector3 w_p = hit.point + _ball_w_radius * hit.normal;

        w_p = _fixToMinPoint(w_p);


        ball_indactor.transform.position = w_p;
    }

    /// <summary>
    /// Keeps a point at least one unit above the start, e.g. with the start at y -4, a y of -6
    /// becomes -3.
    /// </summary>
    private Vector3 _fixToMinPoint(Vector3 w_p)
    {
        return new Vector3(w_p.x,
            Mathf.Clamp(w_p.y, _world_start_p.y + 1.0f, float.MaxValue), w_p.z);
    }

    private Vector3 _calcSurfaceEndPoint(Vector3 w_mouse_point)
    {
        // default 
        var end_point = w_mouse_point;

        Ray ray = new Ray(_world_start_p, w_mouse_point - _world_start_p);

        RaycastHit hit = new RaycastHit();

        float max_distance = float.MaxValue;

        // The right wall is tried only when the left one is missed, and each side cast reaches
        // twice the board width.
        if (_l_wall_collider.Raycast(ray, out hit, _game_board_size.x * 2))
        {
            end_point = hit.point;
            max_distance = hit.distance;
        }
        else if (_r_wall_collider.Raycast(ray, out hit, _game_board_size.x * 2))
        {
            end_point = hit.point;
            max_distance = hit.distance;
        }

        // The top wall wins only when it is hit closer than the side wall, within twice the board
        // height; with no wall hit, the mouse point itself is used.
        if (_t_wall_collider.Raycast(ray, out hit, _game_board_size.y * 2) && max_distance > hit.distance )
        {
            end_point = hit.point;
        }

        end_point = _fixToMinPoint(end_point);

        var local_end_point = this.transform.InverseTransformPoint(end_point);

        return local_end_point;
    }

}
