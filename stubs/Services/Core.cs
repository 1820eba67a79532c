// Stand-in for the game's ad and store plugins (namespace Core): AdMobManager and UnityInapp.
// There are no ads and no store here; each call prints one line.
using System;
using UnityEngine;

namespace Core
{
    public class AdMobManager
    {
        public static AdMobManager Instance = new AdMobManager();

        private const int BANNER_HEIGHT = 150;
        private Action _inter_closed_action;

        public void Init()
        {
            Console.WriteLine("ads: started (no ads here)");
        }

        // Banner size in screen pixels: the full screen width by 150.
        public Vector2 GetBunnerSize()
        {
            return new Vector2(Screen.width, BANNER_HEIGHT);
        }

        public void ShowBunner()
        {
            Console.WriteLine("ads: banner shown (" + Screen.width + "x" + BANNER_HEIGHT + ")");
        }

        // The interstitial "closes" at once, so the closed action runs straight away.
        public void ShowInter()
        {
            Console.WriteLine("ads: interstitial shown");
            if (_inter_closed_action != null)
            {
                _inter_closed_action();
            }
        }

        public void setInterClosedAction(Action action)
        {
            _inter_closed_action = action;
        }
    }

    public class UnityInapp
    {
        public static UnityInapp Instance = new UnityInapp();

        public void InitializePurchasing()
        {
            Console.WriteLine("store: no store here; nothing is ever bought");
        }
    }
}
