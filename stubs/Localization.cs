// Stand-in for the engine's Localization package: locales, string tables read from tab-separated
// text files in <Application.dataPath>/Localization, and localized assets registered by the host.
//
// Table file format: one UTF-8 file per table named <Table>.tsv. Blank lines and lines starting
// with '#' are ignored. The first remaining line is the header "key<TAB>en<TAB>fr" naming the
// locale codes of the columns in order; every further line is "<key><TAB><text for en><TAB><text
// for fr>". The two characters \n inside a cell stand for a newline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public LocaleIdentifier(string code) { Code = code; }

        public string Code { get; }

        public override string ToString() => Code;
    }

    public class Locale
    {
        public Locale(LocaleIdentifier identifier) { Identifier = identifier; }

        public LocaleIdentifier Identifier { get; }
        public string LocaleName => Identifier.Code;

        public override string ToString() => LocaleName;
    }
}

namespace UnityEngine.Localization.Tables
{
    /// <summary>One table's rows: for each key, one text per locale code of the header.</summary>
    public class StringTable
    {
        private readonly List<string> codes = new List<string>();
        private readonly Dictionary<string, string[]> rows = new Dictionary<string, string[]>();

        public string TableName { get; }

        private StringTable(string table_name) { TableName = table_name; }

        internal IReadOnlyList<string> LocaleCodes => codes;

        internal static StringTable load(string path)
        {
            StringTable table = new StringTable(Path.GetFileNameWithoutExtension(path));
            bool header = true;
            foreach (string line in File.ReadAllLines(path, System.Text.Encoding.UTF8))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                string[] cells = line.Split('\t');
                if (header)
                {
                    for (int i = 1; i < cells.Length; i++) table.codes.Add(cells[i].Trim());
                    header = false;
                }
                else
                {
                    for (int i = 1; i < cells.Length; i++) cells[i] = cells[i].Replace("\\n", "\n");
                    table.rows[cells[0]] = cells;
                }
            }
            return table;
        }

        /// <summary>The key's text for the locale code, or null when the key or cell is missing or empty.</summary>
        internal string getText(string key, string code)
        {
            int column = codes.IndexOf(code) + 1;
            if (column == 0 || !rows.TryGetValue(key, out string[] cells) || column >= cells.Length) return null;
            return cells[column].Length == 0 ? null : cells[column];
        }
    }
}

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        private static Dictionary<string, StringTable> tables;
        private static List<Locale> locales;
        private static Locale selected_locale;

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();
        public static LocalizedAssetDatabase AssetDatabase { get; } = new LocalizedAssetDatabase();
        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();
        public static InitializationOperationHandle InitializationOperation { get; } = new InitializationOperationHandle();

        /// <summary>Raised when SelectedLocale is set to a locale with a different code.</summary>
        public static event Action<Locale> SelectedLocaleChanged;

        public static Locale SelectedLocale
        {
            get { load(); return selected_locale; }
            set
            {
                load();
                if (value?.Identifier.Code == selected_locale?.Identifier.Code) return;
                selected_locale = value;
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        internal static string SelectedCode => SelectedLocale?.Identifier.Code;

        internal static List<Locale> Locales { get { load(); return locales; } }

        internal static StringTable getTable(string table)
        {
            load();
            return table != null && tables.TryGetValue(table, out StringTable t) ? t : null;
        }

        /// <summary>Reads every table file once, on first use; the locales are the header codes in order.</summary>
        private static void load()
        {
            if (tables != null) return;
            tables = new Dictionary<string, StringTable>();
            locales = new List<Locale>();
            string folder = Path.Combine(Application.dataPath, "Localization");
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*.tsv");
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    StringTable table = StringTable.load(file);
                    tables[table.TableName] = table;
                    foreach (string code in table.LocaleCodes)
                        if (!locales.Exists(l => l.Identifier.Code == code))
                            locales.Add(new Locale(new LocaleIdentifier(code)));
                }
            }
            selected_locale = locales.Count > 0 ? locales[0] : null;
        }
    }

    public class LocalizedStringDatabase
    {
        public string GetLocalizedString(string table, string key)
        {
            string text = key == null ? null : LocalizationSettings.getTable(table)?.getText(key, LocalizationSettings.SelectedCode);
            return text ?? $"Error: No translation found for '{key}' in table '{table}'";
        }
    }

    public class LocalizedAssetDatabase
    {
        private readonly Dictionary<(string, string, string), UnityEngine.Object> assets = new Dictionary<(string, string, string), UnityEngine.Object>();

        /// <summary>Host-facing: registers the asset returned for this table, key and locale code.</summary>
        public void AddAsset(string table, string key, string locale_code, UnityEngine.Object asset)
        {
            assets[(table, key, locale_code)] = asset;
        }

        public T GetLocalizedAsset<T>(string table, string key) where T : UnityEngine.Object
        {
            return assets.TryGetValue((table, key, LocalizationSettings.SelectedCode), out UnityEngine.Object asset) ? asset as T : null;
        }
    }

    public class LocalesProvider
    {
        public Locale GetLocale(LocaleIdentifier id)
        {
            return LocalizationSettings.Locales.Find(l => l.Identifier.Code == id.Code);
        }
    }

    /// <summary>The initialization a coroutine can wait on; tables load on first use, so it is already done.</summary>
    public class InitializationOperationHandle : IEnumerator
    {
        public bool IsDone => true;
        public object Current => null;
        public bool MoveNext() => false;
        public void Reset() { }
    }
}
