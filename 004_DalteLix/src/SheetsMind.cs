using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace fwp.localizator
{
    /// <summary>
    /// The sheets of texts, read on first use from the ".tsv" files of
    /// StreamingAssets/localization (one sheet a file). A sheet's first line names its columns:
    /// "uid" then one language code a column; each next line is a text uid and its texts. Line
    /// breaks inside a text are written "\n" (DialogTextParser turns them back).
    /// </summary>
    public class SheetsMind
    {
        public const string folder = "localization";
        public const string extension = ".tsv";

        /// <summary>
        /// sheet name > language > uid > text
        /// </summary>
        private Dictionary<string, Dictionary<IsoLanguages, Dictionary<string, string>>> sheets;

        public SheetsMind()
        {
            LocalizatorMinds.Sheets = this;
        }

        /// <summary>
        /// The text of the uid in that language, from the first sheet holding it; null when none
        /// does.
        /// </summary>
        public string getContent(string uid, IsoLanguages language)
        {
            load();
            foreach (var sheet in sheets.Values)
            {
                if (sheet.TryGetValue(language, out var texts) && texts.TryGetValue(uid, out var text))
                {
                    return text;
                }
            }
            return null;
        }

        private void load()
        {
            if (sheets != null)
            {
                return;
            }
            sheets = new Dictionary<string, Dictionary<IsoLanguages, Dictionary<string, string>>>();
            string path = Path.Combine(Application.streamingAssetsPath, folder);
            if (!Directory.Exists(path))
            {
                Debug.LogWarning("localization : no sheets @ " + path);
                return;
            }
            var files = Directory.GetFiles(path, "*" + extension);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                sheets[Path.GetFileNameWithoutExtension(file)] = readSheet(file);
            }
        }

        private static Dictionary<IsoLanguages, Dictionary<string, string>> readSheet(string file)
        {
            var sheet = new Dictionary<IsoLanguages, Dictionary<string, string>>();
            string[] lines = File.ReadAllLines(file);
            if (lines.Length == 0)
            {
                return sheet;
            }

            // columns of the header that name a language
            string[] header = lines[0].Split('\t');
            var columns = new IsoLanguages?[header.Length];
            for (int c = 1; c < header.Length; c++)
            {
                if (Enum.TryParse(header[c].Trim().Replace('-', '_'), out IsoLanguages iso))
                {
                    columns[c] = iso;
                    sheet[iso] = new Dictionary<string, string>();
                }
                else
                {
                    Debug.LogWarning($"localization : {Path.GetFileName(file)} column '{header[c]}' is no language");
                }
            }

            for (int l = 1; l < lines.Length; l++)
            {
                string[] cells = lines[l].Split('\t');
                string uid = cells[0].Trim();
                if (uid.Length == 0)
                {
                    continue;
                }
                for (int c = 1; c < cells.Length && c < columns.Length; c++)
                {
                    if (columns[c] != null && cells[c].Length > 0)
                    {
                        sheet[columns[c].Value][uid] = cells[c];
                    }
                }
            }
            return sheet;
        }
    }
}
