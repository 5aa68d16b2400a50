// Stands in for the Android native plug-in pieces the game uses: SA.Common.Pattern.Singleton<T>,
// AN_SocialSharingProxy (here it plays the Instagram app: saves the posted image as a PNG file and
// answers AndroidInstagramManager by SendMessage) and InstagramPostResult.
using System;
using System.IO;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>Instance: the T on the GameObject named after T, made when missing.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    string name = typeof(T).Name;
                    GameObject holder = GameObject.Find(name);
                    _instance = holder != null ? holder.GetComponent<T>() : null;
                    if (_instance == null)
                    {
                        _instance = (holder != null ? holder : new GameObject(name)).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }
    }
}

public enum InstagramPostResult
{
    RESULT_OK,
    NO_APPLICATION_INSTALLED,
    INTERNAL_EXCEPTION
}

public static class AN_SocialSharingProxy
{
    /// <summary>Saves the posted PNG as a file in STUB_SHARE_DIR (default: the temp directory) and
    /// answers AndroidInstagramManager with OnPostSuccess on a later frame.</summary>
    public static void InstagramPostImage(string base64, string message)
    {
        byte[] png = Convert.FromBase64String(base64);
        string dir = Environment.GetEnvironmentVariable("STUB_SHARE_DIR");
        dir = string.IsNullOrEmpty(dir) ? Path.GetTempPath() : dir;
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, "instagram_post_" + DateTime.Now.Ticks + ".png");
        File.WriteAllBytes(path, png);
        Host.Print("AN_SocialSharingProxy.InstagramPostImage(" + png.Length + " bytes saved to " + path + ", " + message + ")");
        Host.Later(() => GameObject.Find("AndroidInstagramManager").SendMessage("OnPostSuccess"));
    }
}
