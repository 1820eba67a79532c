// The host: plays Unity's part for the game and no more. It registers blank placeholder prefabs
// under the paths the game loads, builds each scene's objects when the scene loads (every public
// field of a script holding an object named after it), runs the frames and carries out commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using effects;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static state lasts for the whole process. Prepare runs once. Each Start or scene load calls
/// _build, which fills _scene_roots through _make and _wire. Run then drives commands and frames
/// against the objects Find can reach.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Name of the start-up scene; _build matches it, and Program opens it when no scene argument
    /// is given.
    /// </summary>
    public const string START_UP = "start_up";

    /// <summary>
    /// Set by the first Prepare, so the screen, the prefabs and the sceneLoaded handler are made
    /// only once per process.
    /// </summary>
    static bool _prefabs_made;
    /// <summary>
    /// Parentless objects made by _make in the current build, in creation order, which _build
    /// activates at its end. _makePrefabs and then each _build replace the list, so the prefab
    /// holder left in the first list is never activated.
    /// </summary>
    static List<GameObject> _scene_roots;

    /// <summary>
    /// What an object named after a script field carries beside the field's own type.
    /// </summary>
    static readonly Dictionary<string, Type[]> _parts = new Dictionary<string, Type[]>
    {
        { "skillText", new[] { typeof(TextMesh) } },
        { "CountText", new[] { typeof(TextMesh) } },
        { "brick", new[] { typeof(MeshRenderer) } },
        { "GrayBlock", new[] { typeof(MeshRenderer) } },
        { "tri", new[] { typeof(MeshRenderer), typeof(MBMeshTriangles) } },
        { "GrayBrick", new[] { typeof(MeshRenderer), typeof(MBMeshTriangles) } },
        { "colliders", new[] { typeof(BoxCollider), typeof(MBInnerCollider) } },
        { "Ring", new[] { typeof(SpriteRenderer) } },
        { "V", new[] { typeof(SpriteRenderer) } },
        { "Locker", new[] { typeof(SpriteRenderer) } },
        { "sprite", new[] { typeof(SpriteRenderer) } },
        { "LaserLine", new[] { typeof(LineRenderer) } },
        { "Ball_1", new[] { typeof(MeshRenderer) } },
        { "Ball_2", new[] { typeof(MeshRenderer) } },
        { "Ball_3", new[] { typeof(MeshRenderer) } },
        { "left_wall", new[] { typeof(BoxCollider) } },
        { "right_wall", new[] { typeof(BoxCollider) } },
        { "top_wall", new[] { typeof(BoxCollider) } },
        { "bottom_wall", new[] { typeof(BoxCollider), typeof(MBBottomWall) } },
        { "target_surface", new[] { typeof(BoxCollider2D), typeof(MBTragetSurface) } },
        { "fast_btn", new[] { typeof(BoxCollider), typeof(MBFastBtn) } },
        { "line_path", new[] { typeof(LineRenderer) } },
        { "ball_indactor", new[] { typeof(MeshRenderer) } },
        { "cells_container", new[] { typeof(MBLBCellsContainer) } },
    };

    /// <summary>
    /// Set by Prepare and read by _build for the level builder's levels folder.
    /// </summary>
    public static string Root { get; private set; }

    /// <summary>
    /// The folder holding src/Game.csproj, looked for upward from here and from the program.
    /// </summary>
    public static string FindRoot()
    {
        // The working directory is tried first, then the program's folder; at each, the first
        // folder upward, itself included, that holds src/Game.csproj wins.
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "src", "Game.csproj")))
                {
                    return dir.FullName;
                }
            }
        }
        throw new DirectoryNotFoundException("src/Game.csproj not found above " + Directory.GetCurrentDirectory());
    }

    /// <summary>
    /// What Unity has before any script runs: the screen, the resources and the prefabs.
    /// </summary>
    public static void Prepare()
    {
        // Later calls return here, so the sceneLoaded handler is subscribed once and no prefab is
        // registered twice.
        if (_prefabs_made)
        {
            return;
        }
        _prefabs_made = true;
        Root = FindRoot();
        Resources.Folder = Path.Combine(Root, "src", "Resources");
        Screen.SetResolution(1080, 1920, true);
        _makePrefabs();
        // Every scene loaded through SceneManager is built by name, the same way Start builds its
        // first scene.
        SceneManager.sceneLoaded += (loaded, mode) => _build(loaded.name);
    }

    /// <summary>
    /// A new run: drops what an earlier run in this process left, then opens the scene.
    /// </summary>
    public static void Start(string scene)
    {
        Prepare();
        // Clears what an earlier Start in this process left; KillAll marks every live tween
        // killed, so none keeps advancing in the new run.
        Engine.Reset();
        DOTween.KillAll();
        Console.WriteLine("scene: " + scene);
        // Built directly, not through the sceneLoaded handler.
        _build(scene);
    }

    /// <summary>
    /// A parentless object is made inactive and queued in _scene_roots for _build to activate; a
    /// parented one follows its parent's activity.
    /// </summary>
    static GameObject _make(string name, Transform parent, params Type[] types)
    {
        // RectTransform goes to the constructor so it replaces the plain Transform; every other
        // type is added after parenting.
        var go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
        if (parent == null)
        {
            go.SetActive(false);
            _scene_roots.Add(go);
        }
        else
        {
            // false keeps the new object's local position, rotation and scale instead of its world
            // ones.
            go.transform.SetParent(parent, false);
        }
        foreach (var type in types.Where(t => t != typeof(RectTransform)))
        {
            // Skips a type already present, as when a field's own type repeats one from _parts: a
            // TextMesh field named skillText lists TextMesh twice and gets one.
            if (go.GetComponent(type) == null)
            {
                go.AddComponent(type);
            }
        }
        return go;
    }

    /// <summary>
    /// Fills each empty public field of the script with a child named after it carrying the
    /// components the game reads, and wires the scripts on those children in turn.
    /// </summary>
    static void _wire(MonoBehaviour script)
    {
        // Only public instance fields are filled.
        foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            var type = field.FieldType;
            // Fields already set, by the prefab code or by _build before _wire, are left alone.
            // main_cell is skipped because _makePrefabs points it at the prefab root rather than
            // at a new child.
            if (field.GetValue(script) != null || field.Name == "main_cell")
            {
                continue;
            }
            if (type == typeof(AudioClip))
            {
                // An audio clip field gets a clip named after the field, and no object.
                field.SetValue(script, new AudioClip(field.Name));
                continue;
            }
            // Fields of other types, such as numbers, strings or lists, are not filled.
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                continue;
            }
            Type[] extra;
            // Extra components come from _parts by field name, and the field's own type goes first
            // unless it is GameObject. For example, a GameObject field named tri gives
            // MeshRenderer and MBMeshTriangles.
            var types = (_parts.TryGetValue(field.Name, out extra) ? extra : Type.EmptyTypes).ToList();
            if (type != typeof(GameObject))
            {
                types.Insert(0, type);
            }
            var go = _make(field.Name, script.transform, types.ToArray());
            // A GameObject field gets the child itself; any other field gets the child's component
            // of the field's type.
            field.SetValue(script, type == typeof(GameObject) ? (object)go : go.GetComponent(type));
            // Every script among those types, whether the field's own or an extra, is wired in
            // turn, so nested scripts get their own children.
            foreach (var inner in types.Where(t => typeof(MonoBehaviour).IsAssignableFrom(t)))
            {
                _wire((MonoBehaviour)go.GetComponent(inner));
            }
        }
    }

    /// <summary>
    /// Uses the script already on go or adds it, then wires it; prefab code can therefore pass
    /// colliders to _make and add the script here.
    /// </summary>
    static T _script<T>(GameObject go) where T : MonoBehaviour
    {
        var script = go.GetComponent<T>() ?? go.AddComponent<T>();
        _wire(script);
        return script;
    }

    static void _makePrefabs()
    {
        _scene_roots = new List<GameObject>();
        // Having no parent, the holder is made inactive. HideAndDontSave keeps it out of
        // _visibleRoots, and so out of Find and show. DontDestroyOnLoad keeps it and every prefab
        // under it across scene loads.
        var holder = _make("prefabs", null);
        holder.hideFlags = HideFlags.HideAndDontSave;
        UnityEngine.Object.DontDestroyOnLoad(holder);
        Func<string, Type[], GameObject> prefab = (path, types) =>
        {
            // Named after the last path segment and registered under the whole path:
            // my_game_obj/cells/laser gives an object named laser.
            var go = _make(path.Split('/').Last(), holder.transform, types);
            Resources.Register(path, go);
            return go;
        };

        _script<MBNumberedBlock>(prefab("my_game_obj/cells/numbered_block", new[] { typeof(BoxCollider) }));
        var directions = new Dictionary<string, MBMeshTriangles.ETriDirection>
        {
            { "LT", MBMeshTriangles.ETriDirection.LEFT_TOP },
            { "RT", MBMeshTriangles.ETriDirection.RIGHT_TOP },
            { "LB", MBMeshTriangles.ETriDirection.LEFT_BOTTOM },
            { "RB", MBMeshTriangles.ETriDirection.RIGHT_BOTTOM },
        };
        // One triangle prefab per corner: numbered_tri_LT, for example, gets LEFT_TOP on both its
        // tri and GrayBrick meshes.
        foreach (var direction in directions)
        {
            var go = prefab("my_game_obj/cells/numbered_tri_" + direction.Key, Type.EmptyTypes);
            var tri = _script<MBNumberedTri>(go);
            tri.tri.GetComponent<MBMeshTriangles>().direction = direction.Value;
            tri.GrayBrick.GetComponent<MBMeshTriangles>().direction = direction.Value;
            // The collider child points back at the prefab root, and this holds because _wire
            // skips main_cell.
            tri.colliders.GetComponent<MBInnerCollider>().main_cell = go;
        }
        _script<MBMoreBalls>(prefab("my_game_obj/cells/more_balls", new[] { typeof(SphereCollider) }));
        _script<MBLaser>(prefab("my_game_obj/cells/laser", new[] { typeof(BoxCollider) }));
        _script<MBPingpong>(prefab("my_game_obj/cells/pingpong", new[] { typeof(SphereCollider) }));
        prefab("my_game_obj/cells/reflected", new[] { typeof(BoxCollider), typeof(MBReflected) }).GetComponent<BoxCollider>().isTrigger = true;

        // RectTransform is listed so _make builds the ball with one instead of a plain Transform.
        var ball = prefab("my_game_obj/balls/regular", new[] { typeof(RectTransform), typeof(SphereCollider), typeof(Rigidbody), typeof(MeshRenderer), typeof(MBRegualrBall) });
        ball.tag = "ball";
        ball.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        // Kinematic, so _show prints no velocity for it while it stays that way.
        ball.GetComponent<Rigidbody>().isKinematic = true;

        _script<MBMapBtn>(prefab("map/map_btn", new[] { typeof(BoxCollider) }));

        var cell = prefab("LevelBuilder/Pref/cell", new[] { typeof(BoxCollider), typeof(MBLBCell) }).GetComponent<MBLBCell>();
        // editable, dropDown and text are set before _wire, so _wire leaves them and fills only
        // the cell's other empty fields.
        cell.editable = _make("editable", cell.transform);
        cell.dropDown = _make("dropDown", cell.editable.transform, typeof(Dropdown)).GetComponent<Dropdown>();
        cell.text = _make("text", cell.editable.transform, typeof(InputField)).GetComponent<InputField>();
        _wire(cell);
    }

    /// <summary>
    /// Builds the scene inactive, wires it, then activates it, the camera first.
    /// </summary>
    static void _build(string scene)
    {
        // A fresh list, so only this scene's parentless objects are activated at the end.
        _scene_roots = new List<GameObject>();
        // Every scene gets this camera, even a name that matches no case. It is made first, so it
        // is the first root activated.
        var camera = _make("camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        switch (scene)
        {
            case START_UP:
                var keep = _make("no_destroy", null, typeof(GARBEDORNoDestroyGameObj));
                _make("start_up", null, typeof(MBStartUp)).GetComponent<MBStartUp>().NoDestoryObject = keep.GetComponent<GARBEDORNoDestroyGameObj>();
                _script<MBGameEffects>(_make("game_effects", null));
                break;
            case "map_scene":
                var map = _make("map", null).AddComponent<MBMap>();
                map.Scroller = _make("Scroller", map.transform, typeof(MBPririzoScroller));
                // The container is the scroller's first child, the one MBPririzoScroller moves in
                // Update.
                map.ScrollerContainer = _make("ScrollerContainer", map.Scroller.transform, typeof(RectTransform));
                _script<MBRateUs>(_make("rate_us", null));
                var title = _make("title", null, typeof(TextMesh), typeof(MBRandomTxtColor));
                title.GetComponent<TextMesh>().text = "LEVELS";
                break;
            case "game_scene":
                var bar = _make("game_bar", null);
                _make("moves_number", bar.transform, typeof(TextMesh));
                _make("obj_number", bar.transform, typeof(TextMesh));
                var board = _make("game_board", null).AddComponent<GameBoardMB>();
                // game_bar is set before _wire, so the bar built above with its two TextMesh
                // children is kept. The tags and texts below go on children that _wire made.
                board.game_bar = bar;
                board.margin_from_top = 2;
                board.margin_from_bottom = 1;
                _wire(board);
                board.left_wall.tag = board.right_wall.tag = "game_side_walls";
                board.magic_time_txt.text = "GREAT!";
                board.failed_txt.text = "FAILED";
                board.fast_btn.GetComponent<MBFastBtn>().Txt.text = "FAST";
                _script<MBGameEffects>(_make("game_effects", null));
                break;
            case "level_builder":
                var builder = _make("level_builder", null).AddComponent<MBLBMain>();
                // The builder's levels folder is the project's src/Resources/Levels.
                builder.LevelsPath = Path.Combine(Root, "src", "Resources", "Levels");
                _wire(builder);
                break;
        }
        // Activation comes after all wiring, in creation order.
        foreach (var root in _scene_roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Carries out one command, then runs one frame (frames N runs N).
    /// </summary>
    public static void Run(string line)
    {
        // At most three words: the command, an object path, and the rest of the line kept whole,
        // so "type form/name hello world" types "hello world".
        var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        var path = words.Length > 1 ? words[1] : null;
        // frames, mouse, key and wheel take a number or a key name, not a path; any other command
        // with a second word must name an existing object.
        var names_object = path != null && !new[] { "frames", "mouse", "key", "wheel" }.Contains(words[0]);
        var target = names_object ? Find(path) : null;
        if (names_object && target == null)
        {
            Console.WriteLine("no object " + path);
            return;
        }
        // hit and touch also need a third word that names an existing object to collide with.
        if ((words[0] == "hit" || words[0] == "touch") && (words.Length < 3 || Find(words[2]) == null))
        {
            Console.WriteLine("no object " + (words.Length < 3 ? "to touch with" : words[2]));
            return;
        }
        // A command on an inactive object fails unless it is show, type, pick or call.
        if (target != null && !target.activeInHierarchy && !new[] { "show", "type", "pick", "call" }.Contains(words[0]))
        {
            Console.WriteLine(path + " is inactive");
            return;
        }
        // A command that passes the checks runs one frame unless frames sets another count; failed
        // checks and unknown commands run none.
        var frames = 1;
        switch (words[0])
        {
            case "frames":
                // frames N only runs N frames; frames 0 runs none.
                frames = int.Parse(path);
                break;
            case "show":
                // With no path, every visible root is printed under its own name.
                foreach (var root in target == null ? _visibleRoots() : new[] { target })
                {
                    _show(root, target == null ? root.name : path);
                }
                break;
            case "mouse":
                // Both coordinates are taken from the whole line: mouse 540 960 puts the pointer
                // at (540, 960, 0).
                var xy = line.Trim().Split(' ');
                Input.mousePosition = new Vector3(_float(xy[1]), _float(xy[2]), 0);
                break;
            case "down":
                Input.PressMouseButton();
                // down with no object only presses the button.
                target?.SendMessage("OnMouseDown");
                break;
            case "drag":
            case "up":
            case "enter":
            case "exit":
                // The message is the command with a capital first letter: drag sends OnMouseDrag.
                target.SendMessage("OnMouse" + char.ToUpper(words[0][0]) + words[0].Substring(1));
                break;
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), path);
                Input.PressKey(key);
                // The key is held for a frame of its own and released before the usual frame, so
                // key runs two frames in all.
                _frame();
                Input.ReleaseKey(key);
                break;
            case "wheel":
                Input.TurnWheel(_float(path));
                break;
            case "hit":
                // hit sends a Collision built from the third object; touch sends that object's
                // Collider as a trigger contact.
                target.SendMessage("OnCollisionEnter", new Collision(Find(words[2])));
                break;
            case "touch":
                target.SendMessage("OnTriggerEnter", Find(words[2]).GetComponent<Collider>());
                break;
            case "type":
                // With no third word, the field is emptied.
                target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                break;
            case "pick":
                target.GetComponent<Dropdown>().value = int.Parse(words[2]);
                break;
            case "call":
                target.SendMessage(words[2]);
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                return;
        }
        // A quit request stops the remaining frames.
        for (var i = 0; i < frames && !Application.quitRequested; i++)
        {
            _frame();
        }
    }

    static void _frame()
    {
        Engine.RunFrame();
    }

    static float _float(string text)
    {
        // Invariant culture, so 0.5 parses the same under any system locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static IEnumerable<GameObject> _visibleRoots()
    {
        // Roots with any hide flag, such as the prefab holder, are left out.
        return Engine.Roots.Where(r => r.hideFlags == HideFlags.None);
    }

    /// <summary>
    /// Keys each object by its name, or by name#K when it is the K-th of several siblings sharing
    /// that name. Three cells give cell#1, cell#2 and cell#3, while a lone bar stays bar.
    /// </summary>
    static IEnumerable<KeyValuePair<string, GameObject>> _children(IEnumerable<GameObject> objects)
    {
        var list = objects.ToList();
        foreach (var go in list)
        {
            var same = list.Where(o => o.name == go.name).ToList();
            yield return new KeyValuePair<string, GameObject>(same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name, go);
        }
    }

    /// <summary>
    /// Object names from the scene root joined with '/'; NAME#K is the K-th of siblings sharing a
    /// name.
    /// </summary>
    public static GameObject Find(string path)
    {
        // Walks one path segment per level, starting at the visible roots; inactive objects match
        // too.
        var level = _visibleRoots();
        GameObject found = null;
        foreach (var part in path.Split('/'))
        {
            // A segment matches either a key or a plain name, so cell finds the first cell and
            // cell#2 the second.
            found = _children(level).FirstOrDefault(p => p.Key == part || p.Value.name == part).Value;
            if (found == null)
            {
                return null;
            }
            level = found.transform._childrenObjects();
        }
        return found;
    }

    static IEnumerable<GameObject> _childrenObjects(this Transform transform)
    {
        return Enumerable.Range(0, transform.childCount).Select(i => transform.GetChild(i).gameObject);
    }

    static void _show(GameObject go, string path)
    {
        var t = go.transform;
        // One line per object: the path, then off when the object itself is inactive, then its
        // local position. The other parts appear only when they apply.
        var line = path + (go.activeSelf ? "" : " off") + " " + t.localPosition;
        // Scale is printed only when x or y differs from 1; z is not checked.
        if (t.localScale.x != 1 || t.localScale.y != 1)
        {
            line += " scale " + t.localScale;
        }
        if (t.localEulerAngles.z != 0)
        {
            line += " angle " + t.localEulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture);
        }
        var text = go.GetComponent<TextMesh>();
        if (text != null)
        {
            line += " text \"" + text.text + "\" " + text.color;
        }
        var body = go.GetComponent<Rigidbody>();
        if (body != null && !body.isKinematic)
        {
            line += " moving " + body.velocity;
        }
        var renderer = go.GetComponent<Renderer>();
        if (renderer != null)
        {
            var sprite = renderer as SpriteRenderer;
            var laser_line = renderer as LineRenderer;
            // A disabled renderer prints hidden. Otherwise it prints the sprite colour, else the
            // line's start colour, else the material colour.
            line += !renderer.enabled ? " hidden" : " shown " + (sprite != null ? sprite.color : laser_line != null ? laser_line.startColor : renderer.material.color);
        }
        var mesh = go.GetComponent<MeshFilter>();
        if (mesh != null)
        {
            line += " mesh " + string.Join(" ", mesh.mesh.vertices);
        }
        var particles = go.GetComponent<ParticleSystem>();
        if (particles != null && particles.IsAlive())
        {
            line += " playing " + particles.main.startColor;
        }
        var dropdown = go.GetComponent<Dropdown>();
        // Skipped when there are no options, since value would have nothing to index.
        if (dropdown != null && dropdown.options.Count > 0)
        {
            line += " picked " + dropdown.value + " \"" + dropdown.options[dropdown.value].text + "\" of " + dropdown.options.Count;
        }
        var input = go.GetComponent<InputField>();
        if (input != null)
        {
            line += " input \"" + input.text + "\"";
        }
        Console.WriteLine(line);
        // Children are printed with the same keys Find uses, so a printed child path can be passed
        // back as a command's object.
        foreach (var child in _children(t._childrenObjects()))
        {
            _show(child.Value, path + "/" + child.Key);
        }
    }
}
