using System;
using System.IO;
using System.Linq;
using Xunit;

namespace BatteryCalibrationTool.Tests
{
    /// <summary>
    /// The tests that change the notebook's state file or the registry, which run one at a time
    /// </summary>
    [CollectionDefinition("Notebook")]
    public class NotebookCollection
    {
    }

    /// <summary>
    /// The simulated notebook's state file that stubs/run names in NOTEBOOK_STATE
    /// </summary>
    static class Notebook
    {
        /// <summary>
        /// Writes the state, one name=value a line
        /// </summary>
        public static void Set(params string[] lines)
        {
            // WriteAllLines replaces the whole file, so every name not listed here reads back as
            // 0.
            File.WriteAllLines(Environment.GetEnvironmentVariable("NOTEBOOK_STATE"), lines);
        }

        /// <summary>
        /// Reads a value of the state, 0 when it is missing
        /// </summary>
        public static int Get(string name)
        {
            // Matching on name + "=" keeps "rsoc" from matching a longer name. The first line wins
            // when a name appears twice.
            string line = File.ReadAllLines(Environment.GetEnvironmentVariable("NOTEBOOK_STATE"))
                .FirstOrDefault(item => item.StartsWith(name + "="));
            // A value that is not an integer makes int.Parse throw. A missing name and an explicit
            // 0 cannot be told apart.
            return line == null ? 0 : int.Parse(line.Substring(name.Length + 1));
        }
    }
}
