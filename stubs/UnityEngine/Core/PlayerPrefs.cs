// Stand-in for Unity's UnityEngine.PlayerPrefs: int/float/string values kept in a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        private static Dictionary<string, object> values;

        static PlayerPrefs()
        {
            FrameLoop.Resetting += () => values = null;
        }

        /// <summary>The values, read from the file on first use (and again after FrameLoop.Reset).</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) values = Read();
                return values;
            }
        }

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { Values[key] = value; }

        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value ?? string.Empty; }

        /// <summary>Writes the values to the file: one line per key, "i|f|s TAB base64(key) TAB value".</summary>
        public static void Save()
        {
            if (values == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> e in values)
            {
                string key = Convert.ToBase64String(Encoding.UTF8.GetBytes(e.Key));
                if (e.Value is int i) sb.Append("i\t").Append(key).Append('\t').Append(i.ToString(CultureInfo.InvariantCulture));
                else if (e.Value is float f) sb.Append("f\t").Append(key).Append('\t').Append(f.ToString("R", CultureInfo.InvariantCulture));
                else sb.Append("s\t").Append(key).Append('\t').Append(Convert.ToBase64String(Encoding.UTF8.GetBytes((string)e.Value)));
                sb.Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        private static Dictionary<string, object> Read()
        {
            Dictionary<string, object> read = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return read;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Encoding.UTF8.GetString(Convert.FromBase64String(parts[1]));
                if (parts[0] == "i") read[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "f") read[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else read[key] = Encoding.UTF8.GetString(Convert.FromBase64String(parts[2]));
            }
            return read;
        }
    }
}
