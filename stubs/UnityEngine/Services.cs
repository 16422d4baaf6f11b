// Stand-in for Unity's engine services: Time, Debug (one line each to standard output),
// Application, Cursor, Screen, Display, QualitySettings, PlayerPrefs (kept in a file), Resources,
// LayerMask and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;

        public static float deltaTime
        {
            get { return Engine.inFixedUpdate ? fixedDeltaTime : Engine.FrameTime; }
        }

        public static float time
        {
            get { return Engine.time; }
        }

        public static int frameCount
        {
            get { return Engine.FrameCount; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message?.ToString() ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + (message?.ToString() ?? "Null"));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + (message?.ToString() ?? "Null"));
        }

        public static void LogException(Exception exception)
        {
            string where = exception.TargetSite == null ? "" : " (at " + exception.TargetSite.DeclaringType?.Name + "." + exception.TargetSite.Name + ")";
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + where);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Opening URL: " + url);
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// This is a plain field, so changing it shows or hides nothing, unlike Unity's property,
        /// which sets the system cursor.
        /// </summary>
        public static bool visible = true;
    }

    public static class Screen
    {
        // The host fills the list of resolutions and the current one.
        public static Resolution[] resolutions = new Resolution[0];
        public static Resolution currentResolution;
        public static bool fullScreen = true;

        public static int width
        {
            get { return currentResolution.width; }
        }

        public static int height
        {
            get { return currentResolution.height; }
        }

        /// <summary>
        /// The change applies at once and sets currentResolution, which width and height read.
        /// Unity switches at the end of the frame and, in windowed mode, keeps currentResolution as
        /// the desktop's.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = currentResolution.refreshRate };
            fullScreen = fullscreen;
            Console.WriteLine("Screen resolution set to " + width + " x " + height + (fullscreen ? ", full screen" : ", windowed"));
        }
    }

    public class Display
    {
        // The host fills the list of displays.
        public static Display[] displays = new Display[0];
    }

    public static class QualitySettings
    {
        // The host fills the names of the quality levels.
        public static string[] names = new string[0];
        private static int level;

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// applyExpensiveChanges is ignored and no rendering setting changes; only the stored level
        /// and the printed line do.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
            Console.WriteLine("Quality level set to " + (index >= 0 && index < names.Length ? names[index] : index.ToString()));
        }
    }

    public static class PlayerPrefs
    {
        // The file the preferences are kept in, one "key<TAB>value" a line; the host may move it.
        public static string FilePath = "playerprefs.txt";
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.LoadResource(path);
        }
    }

    public struct LayerMask
    {
        // The layer table; the host names the project's layers.
        public static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, unlike Unity, which keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}
