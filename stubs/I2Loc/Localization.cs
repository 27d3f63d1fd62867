// Stand-in for I2 Localization (namespace I2.Loc): terms translated from the game's own table, an embedded resource
// ending in I2Languages.tsv (header "Key<TAB>English<TAB>Spanish", one term a line, "\n" for a line break).
// The chosen language is kept in PlayerPrefs ("I2 Language") and chosen again when the game starts, as I2 does.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>
    /// Terms are loaded once, the language is chosen again from PlayerPrefs whenever
    /// PlayerPrefs.loads changes, and a change of language refreshes each live Localize.
    /// </summary>
    public static class LocalizationManager
    {
        static Dictionary<string, string[]> terms;
        static string[] languages;
        static string current;
        internal static readonly List<Localize> live = new List<Localize>();

        public static string CurrentLanguage
        {
            get { Load(); return current; }
            set
            {
                Load();
                if (Array.IndexOf(languages, value) < 0) return;
                PlayerPrefs.SetString("I2 Language", value);
                if (value == current) return;
                current = value;
                foreach (var l in live.ToArray()) if (l != null) l.OnLocalize();
            }
        }

        public static string GetTranslation(string Term)
        {
            Load();
            if (Term == null || !terms.TryGetValue(Term, out var row)) return null;
            int i = Array.IndexOf(languages, current);
            return i < row.Length && row[i].Length > 0 ? row[i] : null;
        }

        static int startedAt = -1;

        // as I2 does when the game starts: the language chosen last time (kept in PlayerPrefs), else the first one
        static void Load()
        {
            LoadTerms();
            if (startedAt == PlayerPrefs.loads) return;
            string saved = PlayerPrefs.GetString("I2 Language", "");
            startedAt = PlayerPrefs.loads;
            current = Array.IndexOf(languages, saved) >= 0 ? saved : languages.Length > 0 ? languages[0] : null;
        }

        static void LoadTerms()
        {
            if (terms != null) return;
            terms = new Dictionary<string, string[]>();
            languages = new string[0];
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                foreach (var res in asm.GetManifestResourceNames())
                {
                    if (!res.EndsWith("I2Languages.tsv")) continue;
                    using (var reader = new StreamReader(asm.GetManifestResourceStream(res)))
                    {
                        string line = reader.ReadLine();
                        if (line == null) continue;
                        var head = line.Split('\t');
                        languages = head[1..];
                        while ((line = reader.ReadLine()) != null)
                        {
                            var cols = line.Split('\t');
                            if (cols[0].Length == 0) continue;
                            var row = new string[languages.Length];
                            for (int i = 0; i < row.Length; i++) row[i] = i + 1 < cols.Length ? cols[i + 1].Replace("\\n", "\n") : "";
                            terms[cols[0]] = row;
                        }
                    }
                }
            }
        }
    }

    public class Localize : MonoBehaviour
    {
        public string mTerm;

        public void SetTerm(string primary) { mTerm = primary; OnLocalize(); }

        public void OnLocalize(bool Force = false)
        {
            var s = LocalizationManager.GetTranslation(mTerm);
            if (s == null) return;
            // Only a Text, or else a TMP_Text, on this GameObject gets the translation, while I2's
            // Localize can also drive other targets such as images and fonts.
            var text = GetComponent<Text>();
            if (text != null) text.text = s;
            else { var tmp = GetComponent<TMP_Text>(); if (tmp != null) tmp.text = s; }
        }

        void OnEnable() { if (!LocalizationManager.live.Contains(this)) LocalizationManager.live.Add(this); OnLocalize(); }
        void OnDestroy() { LocalizationManager.live.Remove(this); }
    }
}
