// Stand-in for the TGSDK ad SDK (namespace Together): no ad network is reached. One ad is
// preloaded after Initialize; showing it prints a line naming the scene and uses it up.
using System;

namespace Together
{
    public static class TGSDK
    {
        static bool initialized, preloaded;

        public static void Initialize(string appId)
        {
            initialized = true;
            preloaded = false;
        }

        public static void PreloadAd() { preloaded = initialized; }

        public static bool CouldShowAd(string sceneId) { return initialized && preloaded; }

        public static void ShowAd(string sceneId)
        {
            if (!CouldShowAd(sceneId)) return;
            preloaded = false;
            Console.WriteLine("[ad] shown: " + sceneId);
        }
    }
}
