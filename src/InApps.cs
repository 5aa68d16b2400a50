/*
 * Holds in-app purchase constants and an Ids enum. GetIdsLength returns the enum's member count,
 * four here, so it follows any edits to Ids.
 */
using System;
namespace Game {
    public static class InApps {
        public static int GetIdsLength()
        {
            return Enum.GetValues(typeof(Ids)).Length;
        }
        public const string Prefix = "com.example.fps.soldier.sniper.strike.";
        public const string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
        public enum Ids {
            weapon1,
            grenades1,
            health1,
            armor1
        }
    }
}
