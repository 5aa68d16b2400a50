/*
 * Maps each achievement and the score leaderboard to platform-specific store IDs, with one
 * dictionary for iOS and one for Android. It also holds a five-value achievementPoints list. The
 * iOS map is built by a field initializer and the Android map in the static constructor.
 */
using System.Collections.Generic;
namespace Game {
    public static class StoreService {
        /// <summary>
        /// These values are the keys of both maps. A new member needs an entry in each map, or
        /// indexer lookups throw KeyNotFoundException.
        /// </summary>
        public enum Elements {
            achievement_infantry,
            achievement_captain,
            achievement_colonel,
            achievement_major_general,
            achievement_general_of_army,
            leaderboard_score
        }
        public static Dictionary<Elements, string> AndroidIDs;

        public static Dictionary<Elements, string> iOSIDs = new Dictionary<Elements, string>()
        {            
            {
                Elements.achievement_infantry, "achievement1.shooting.jalvitra.com"
            },
            {
                Elements.achievement_captain, "achievement2.shooting.jalvitra.com"
            },
            {
                Elements.achievement_colonel, "achievement3.shooting.jalvitra.com"
            },
            {
                Elements.achievement_major_general, "achievement4.shooting.jalvitra.com"
            },
            {
                Elements.achievement_general_of_army, "achievement5.shooting.jalvitra.com"
            },
            {
                Elements.leaderboard_score, "gc.com.example.sniper.soldiers.free"
            }
        };
        /// <summary>
        /// The list holds 15, 25, 40, 60 and 100 in ascending order. Its five entries match the
        /// five achievement members of Elements in count.
        /// </summary>
        public static List<int> achievementPoints = new List<int>()
        {
            15,
            25,
            40,
            60,
            100
        };

        /// <summary>
        /// The runtime runs this once before the class is first used, so AndroidIDs is filled
        /// before any first read.
        /// </summary>
        static StoreService()
        {
            AndroidIDs = new Dictionary<Elements, string>()
            {
                {
                    Elements.achievement_infantry, "achievement_infantry"
                },
                {
                    Elements.achievement_captain, "achievement_captain"
                },
                {
                    Elements.achievement_colonel, "achievement_colonel"
                },
                {
                    Elements.achievement_major_general, "achievement_major_general"
                },
                {
                    Elements.achievement_general_of_army, "achievement_general_of_army"
                },
                {
                    Elements.leaderboard_score, "YOUR_LEADERBOARD_ID"
                }
            };
        }
    }
}
