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
    const string Listener = "AndroidInstagramManager";

    /// <summary>Saves the PNG in STUB_SHARE_DIR (default: the temp directory) and answers on a later
    /// frame with OnPostSuccess (or OnPostFailed "2" when the data is not a PNG).</summary>
    public static void InstagramPostImage(string base64, string message)
    {
        byte[] png;
        try
        {
            png = Convert.FromBase64String(base64 ?? string.Empty);
        }
        catch (FormatException)
        {
            png = new byte[0];
        }
        if (!IsPng(png))
        {
            Host.Print("AN_SocialSharingProxy.InstagramPostImage(<not a PNG, " + png.Length + " bytes>, " + message + ")");
            Answer("OnPostFailed", "2");
            return;
        }

        string dir = Environment.GetEnvironmentVariable("STUB_SHARE_DIR");
        if (string.IsNullOrEmpty(dir))
        {
            dir = Path.GetTempPath();
        }
        Directory.CreateDirectory(dir);
        string path;
        int n = 1;
        do
        {
            path = Path.Combine(dir, "instagram_post_" + n + ".png");
            n++;
        } while (File.Exists(path));
        File.WriteAllBytes(path, png);

        int width = ReadBigEndian(png, 16);
        int height = ReadBigEndian(png, 20);
        Host.Print("AN_SocialSharingProxy.InstagramPostImage(<PNG " + width + "x" + height + ", " + png.Length + " bytes> saved to " + path + ", " + message + ")");
        Answer("OnPostSuccess", null);
    }

    static void Answer(string method, string data)
    {
        Host.Later(() =>
        {
            GameObject listener = GameObject.Find(Listener);
            if (listener == null)
            {
                Host.Print("AN_SocialSharingProxy: no " + Listener + " to answer " + method);
            }
            else if (data == null)
            {
                listener.SendMessage(method);
            }
            else
            {
                listener.SendMessage(method, data);
            }
        });
    }

    static bool IsPng(byte[] bytes)
    {
        byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        if (bytes.Length < 24)
        {
            return false;
        }
        for (int i = 0; i < signature.Length; i++)
        {
            if (bytes[i] != signature[i])
            {
                return false;
            }
        }
        return true;
    }

    static int ReadBigEndian(byte[] bytes, int offset)
    {
        return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
    }
}
