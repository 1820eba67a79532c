/*
 * Routes game sounds through one shared player. MBGameEffects copies its inspector clips and
 * required AudioSource into an InitParams in Awake and hands them to the static
 * GameEffects.Instance. Its Play methods then fire the matching clip with AudioSource.PlayOneShot.
 * Each Awake replaces the previous parameters, so the most recently woken MBGameEffects is the one
 * heard.
 */
using UnityEngine;


namespace effects
{
    /// <summary>
    /// Process-wide sound player; MBGameEffects.Awake must call Init before any Play method, or
    /// _params is null.
    /// </summary>
    public class GameEffects
    {
        public static GameEffects Instance = new GameEffects();

        private GameEffects()
        {

        }


        internal class InitParams
        {
            public AudioSource src;

            public AudioClip brickHit;
            public AudioClip laser;
            public AudioClip moreBalls;
            internal AudioClip reflected;
            internal AudioClip pingpong;
            public AudioClip startLevel;
            public AudioClip winLevel;
            internal AudioClip levelFailed;
            public AudioClip fireworkSingle;
        }

        /// <summary>
        /// Holds the clips and source given to the latest Init call.
        /// </summary>
        InitParams _params;

        internal void Init(InitParams init_params)
        {
            _params = init_params;
        }


        public void PlayBrickHit()
        {
            _params.src.PlayOneShot(_params.brickHit);
        }

        /// <summary>
        /// Laser, more-balls and reflected hits play at a tenth of full volume, pingpong and
        /// firework at 0.3, and the others at the clip's full level.
        /// </summary>
        public void PlayLaserHit()
        {
            _params.src.PlayOneShot(_params.laser, 0.1f);
        }

        public void PlayMoreBallsHit()
        {
            _params.src.PlayOneShot(_params.moreBalls, 0.1f);
        }

        public void PlayReflectedHit()
        {
            _params.src.PlayOneShot(_params.reflected, 0.1f);
        }

        public void PlayPingpongHit()
        {
            _params.src.PlayOneShot(_params.pingpong, 0.3f);
        }

        public void PlayStartLevel()
        {
            _params.src.PlayOneShot(_params.startLevel);
        }

        public void PlayWinLevel()
        {
            _params.src.PlayOneShot(_params.winLevel);
        }

        public void PlayLooseLevel()
        {
            _params.src.PlayOneShot(_params.levelFailed);
        }

        public void PlayFirework()
        {
            _params.src.PlayOneShot(_params.fireworkSingle, 0.3f);
        }
    }

    /// <summary>
    /// RequireComponent makes Unity add an AudioSource alongside this component, so GetComponent in
    /// Awake finds one.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class MBGameEffects : MonoBehaviour
    {
        public AudioClip BrickHit;
        public AudioClip Laser;
        public AudioClip Reflected;
        public AudioClip Pingpong;
        public AudioClip MoreBalls;
        public AudioClip StartLevel;
        public AudioClip WinLevel;
        public AudioClip LevelFailed;
        public AudioClip FireworkSingle;

        AudioSource _src;


        void Awake()
        {
            _src = GetComponent<AudioSource>();
            GameEffects.Instance.Init(new GameEffects.InitParams
            {
                src = _src,
                brickHit = BrickHit,
                laser = Laser,
                moreBalls = MoreBalls,
                startLevel = StartLevel,
                winLevel = WinLevel,
                levelFailed = LevelFailed,
                pingpong = Pingpong,
                reflected = Reflected,
                fireworkSingle = FireworkSingle,
            });
        }


        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

    }

}
