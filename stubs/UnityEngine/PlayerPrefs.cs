// Stand-in for the Unity engine's PlayerPrefs: a text file at EngineHost.PrefsPath, one "int|float|string KEY=VALUE" line a key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null) Load();
                return values;
            }
        }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            string path = EngineHost.PrefsPath;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int space = line.IndexOf(' '), eq = line.IndexOf('=', space + 1);
                if (space < 0 || eq < 0) continue;
                string kind = line.Substring(0, space), key = line.Substring(space + 1, eq - space - 1), text = line.Substring(eq + 1);
                if (kind == "int" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                else if (kind == "float" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                {
                    values[key] = f;
                }
                else if (kind == "string")
                {
                    values[key] = Unescape(text);
                }
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var p in Values)
            {
                switch (p.Value)
                {
                    case int i: sb.Append("int ").Append(p.Key).Append('=').Append(i.ToString(CultureInfo.InvariantCulture)); break;
                    case float f: sb.Append("float ").Append(p.Key).Append('=').Append(f.ToString("R", CultureInfo.InvariantCulture)); break;
                    default: sb.Append("string ").Append(p.Key).Append('=').Append(Escape((string)p.Value)); break;
                }
                sb.Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(EngineHost.PrefsPath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(EngineHost.PrefsPath, sb.ToString());
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
    }
}
