/*
 * Adds static and instance extension members: an integer clamp, a file move that can overwrite,
 * and a text box placeholder property kept in a side table.
 */
using System.Runtime.CompilerServices;

namespace FlexyUSSDWindows;

// Members that the code calls and that .NET Framework 4.8 lacks.
internal static class Net48Compat
{
    private static readonly ConditionalWeakTable<TextBox, string> placeholderTexts = new();

    extension(Math)
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    extension(File)
    {
        public static void Move(string sourceFileName, string destFileName, bool overwrite)
        {
            if (overwrite && File.Exists(destFileName))
            {
                // Deleting first lets the two-argument move succeed when the target exists.
                File.Delete(destFileName);
            }

            File.Move(sourceFileName, destFileName);
        }
    }

    // Kept for the callers; Mono draws no cue text.
    extension(TextBox textBox)
    {
        public string PlaceholderText
        {
            get => placeholderTexts.TryGetValue(textBox, out string text) ? text : string.Empty;
            set
            {
                // Add throws on an existing key, so the old value is removed first. The weak table
                // does not keep a text box alive.
                placeholderTexts.Remove(textBox);
                placeholderTexts.Add(textBox, value);
            }
        }
    }
}
