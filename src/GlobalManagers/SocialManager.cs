/*
 * Holds one lazily created SocialManager, built on the first read of Instance and reused
 * afterwards.
 */
using UnityEngine;

namespace GlobalManagers
{
    public class SocialManager
    {
        private static SocialManager instance;
        public static SocialManager Instance
        {
            get
            {
                // The null-coalescing assignment creates the instance only when none exists yet.
                return instance ?? (instance = new SocialManager());
            }
        }

        public static void Authenticate()
        {
            
        }

        public void ShowLeaderboards(int score)
        {
        }

        private void SubmitScore(int score)
        {
        }
    }
}
