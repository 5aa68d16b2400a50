namespace Game {
    public static class BasicInfo {
        public enum Account {
            None,
            AlleTro,
            Wellanor,
            Dradarel,
            JalviTra
        }
        public static Account account = Account.Dradarel;
        public const string Company = "Renneza Mini Games";//Company to publish the game
        public const string AndroidName = "FPS Soldier Sniper Strike";//Name to publish the game in Google Play
        public const string IOSName = "Sniper Soldiers";//Name to publish the game in Apple Store
        public const string AndroidBundleID = "com.example.fps.soldier.sniper.strike";//BundleID for Android
        public const string IOSBundleID = "com.example.sniper.soldiers.free";//BundleID for iOS
        public const string CodeGame = "FS003";//Name to identified folders and other directories relative to the game
        public const string Version = "1.0.0";//Public version of the game
        public const string VersionDev = "1.0.0.00";//Public version of the game that is changed when we create a new TAG
        public const int IOSBuildVersion = 1;
        public const int AndroidBuildVersion = 2;
        public const string GATracking = "UA-00000000-0";//Google Analytics ID       

    }
}
