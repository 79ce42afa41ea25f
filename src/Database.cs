/*
 * Keeps a tab-separated text file that maps each disc image's hash to the names it was recorded
 * under, and answers whether a hash has been recorded. Every call rereads the whole file, and
 * Record rewrites it in full. Nothing is cached between calls, so each Record costs a full read
 * and a full write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace FilmConverter
{
    public class Database
    {
        public Database(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Names for the same hash are merged into one set, so recording a disc twice under one
        /// name leaves a single entry.
        /// </summary>
        public void Record(IDiscImage iso)
        {
            var data = read();

            var hash = iso.CalculateHash();
            var set = getOrCreateSet(data, hash);

            set.Add(iso.Name);

            write(data);
        }

        public bool Contains(IDiscImage iso)
        {
            var data = read();

            return data.ContainsKey(iso.CalculateHash());
        }

        private HashSet<string> getOrCreateSet(Dictionary<string, HashSet<string>> data, string key)
        {
            HashSet<string> set;
            if (!data.TryGetValue(key, out set))
            {
                set = data[key] = new HashSet<string>();
            }
            return set;
        }

        private void write(Dictionary<string, HashSet<string>> data)
        {
            // FileMode.Create truncates, so the file always holds exactly the in-memory
            // dictionary. The output folder may not exist yet if no title was encoded.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (var writer = new StreamWriter(new FileStream(path, FileMode.Create)))
            {
                foreach (var pair in data)
                {
                    writer.WriteLine(toLine(pair.Key, pair.Value));
                }
            }
        }

        /// <summary>
        /// For example, a hash recorded under names A and B is written as the hash, a tab, then "A;
        /// B".
        /// </summary>
        private string toLine(string hash, HashSet<string> names)
        {
            return string.Format("{0}\t{1}", hash, string.Join("; ", names));
        }

        private Dictionary<string, HashSet<string>> read()
        {
            var data = new Dictionary<string, HashSet<string>>();
            // A line is accepted only with exactly 40 word characters before the tab and at least
            // one character after it.
            var dbLinePattern = new Regex(@"(?<hash>(\w{40}))\t(?<names>[^\n]+)");

            if (File.Exists(path))
            {
                var lines = File.ReadAllLines(path);
                foreach (var line in lines)
                {
                    var match = dbLinePattern.Match(line);
                    var hash = match.Groups["hash"].Value;
                    // Names are split on semicolons and trimmed, and empty ones are dropped, which
                    // undoes the "; " joining done in toLine.
                    var names = from nameToken in match.Groups["names"].Value.Split(';')
                                select nameToken.Trim() into n
                                where false == string.IsNullOrEmpty(n)
                                select n;

                    // A later line with the same hash replaces an earlier one rather than merging
                    // with it.
                    data[hash] = new HashSet<string>(names);
                }
            }

            return data;
        }

        public string Path
        {
            get
            {
                return path;
            }
        }

        private string path;
    }
}
