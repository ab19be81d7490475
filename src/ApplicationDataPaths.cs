/*
 * Resolves data file paths inside a Data folder beside the executable and declares the record kept
 * for each archived SMS: its source modem, its text, its category and an optional credit amount.
 */
namespace FlexyUSSDWindows;

public static class ApplicationDataPaths
{
    // The program's data files live in the folder Data beside the executable.
    public static string GetFilePath(string fileName)
    {
        string directory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        // CreateDirectory does nothing when the folder already exists, so calling this for every
        // path costs little.
        Directory.CreateDirectory(directory);
        return Path.Combine(directory, fileName);
    }
}

public class ArchivedSmsMessage
{
    public DateTime ArchivedAt { get; set; }
    public string Operator { get; set; }
    public string PortName { get; set; }
    public int SimIndex { get; set; }
    public string Header { get; set; }
    public string Body { get; set; }
    public string Category { get; set; }
    public decimal? CreditAmountDzd { get; set; }
}
