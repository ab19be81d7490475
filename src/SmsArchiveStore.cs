/*
 * Keeps a JSON archive of received SMS messages and tags each one as a supplier credit or as
 * other, based on its sender and on a dinar amount of at least 5000 in its body. Archive,
 * PurgeExpired and LoadRetained each take one lock, load the whole file, drop entries older than
 * one month, change the list and write it back through a temporary file. LoadRetained also
 * reclassifies stored entries, so edited supplier numbers apply to old messages. ClassifyMessage
 * reads supplier numbers through UssdSettingsStore.Load each time it runs.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace FlexyUSSDWindows;

public static class SmsArchiveStore
{
    private const string ArchiveFileName = "received-sms-archive.json";
    private const decimal MinimumSupplierCreditDzd = 5000m;
    private const string CategorySupplierCredit = "Crédit reçu fournisseur";
    private const string CategoryOther = "Autre";
    /// <summary>
    /// Serializes the load, change and save cycle within this process; the methods ending in Unsafe
    /// expect the caller to hold it.
    /// </summary>
    private static readonly object syncRoot = new();

    /// <summary>
    /// Returns the application-data location even when no file exists there yet, so SaveUnsafe
    /// writes to it. A file found in the per-user LocalApplicationData folder is first copied over
    /// without overwriting.
    /// </summary>
    public static string GetArchivePath()
    {
        string path = ApplicationDataPaths.GetFilePath(ArchiveFileName);
        if (File.Exists(path))
        {
            return path;
        }

        // Any failure of the copy is ignored and the new path is still returned, so with no file
        // there the archive reads as empty.
        try
        {
            string legacyPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "FlexyUSSDWindows",
                ArchiveFileName);
            if (File.Exists(legacyPath))
            {
                File.Copy(legacyPath, path, overwrite: false);
            }
        }
        catch
        {
        }

        return path;
    }

    public static void Archive(
        string selectedOperator,
        string portName,
        IEnumerable<(int SimIndex, string Header, string Body)> messages)
    {
        List<(int SimIndex, string Header, string Body)> messagesToArchive = messages?.ToList() ?? [];
        if (messagesToArchive.Count == 0)
        {
            return;
        }

        lock (syncRoot)
        {
            // If the file exists but cannot be parsed, LoadUnsafe throws before SaveUnsafe runs,
            // so an unreadable archive is never overwritten.
            List<ArchivedSmsMessage> archived = LoadUnsafe();
            DateTime archivedAt = DateTime.Now;
            foreach ((int simIndex, string header, string body) in messagesToArchive)
            {
                // An entry is a duplicate when operator and port match ignoring case, and SIM
                // index, header and body match exactly. New entries join the same list, so a
                // repeat inside one batch is also stored only once.
                bool alreadyArchived = archived.Any(entry =>
                    string.Equals(entry.Operator, selectedOperator, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(entry.PortName, portName, StringComparison.OrdinalIgnoreCase) &&
                    entry.SimIndex == simIndex &&
                    string.Equals(entry.Header, header, StringComparison.Ordinal) &&
                    string.Equals(entry.Body, body, StringComparison.Ordinal));
                if (!alreadyArchived)
                {
                    string category = ClassifyMessage(header, body, out decimal? creditAmountDzd);
                    archived.Add(new ArchivedSmsMessage
                    {
                        ArchivedAt = archivedAt,
                        Operator = selectedOperator,
                        PortName = portName,
                        SimIndex = simIndex,
                        Header = header,
                        Body = body,
                        Category = category,
                        CreditAmountDzd = creditAmountDzd
                    });
                }
            }

            // The file is rewritten even when every message was a duplicate, which also prunes and
            // reorders old entries.
            SaveUnsafe(RemoveExpired(archived, archivedAt));
        }
    }

    /// <summary>
    /// Returns the number of removed entries: with 40 stored and 3 older than a month, it saves 37
    /// and returns 3, while a result of 0 leaves the file untouched.
    /// </summary>
    public static int PurgeExpired()
    {
        lock (syncRoot)
        {
            List<ArchivedSmsMessage> archived = LoadUnsafe();
            List<ArchivedSmsMessage> retained = RemoveExpired(archived, DateTime.Now);
            int deleted = archived.Count - retained.Count;
            if (deleted > 0)
            {
                SaveUnsafe(retained);
            }

            return deleted;
        }
    }

    public static List<ArchivedSmsMessage> LoadRetained()
    {
        lock (syncRoot)
        {
            List<ArchivedSmsMessage> archived = LoadUnsafe();
            List<ArchivedSmsMessage> retained = RemoveExpired(archived, DateTime.Now);
            bool classificationChanged = false;
            foreach (ArchivedSmsMessage message in retained)
            {
                // Classification is redone with the current settings, so a new supplier number can
                // turn an older CategoryOther entry into a credit, or the reverse. The file is
                // written only if something expired or changed.
                string category = ClassifyMessage(message.Header, message.Body, out decimal? creditAmountDzd);
                if (string.Equals(message.Category, category, StringComparison.Ordinal) &&
                    message.CreditAmountDzd == creditAmountDzd)
                {
                    continue;
                }

                message.Category = category;
                message.CreditAmountDzd = creditAmountDzd;
                classificationChanged = true;
            }

            if (retained.Count != archived.Count || classificationChanged)
            {
                SaveUnsafe(retained);
            }

            return retained.OrderByDescending(message => message.ArchivedAt).ToList();
        }
    }

    private static List<ArchivedSmsMessage> RemoveExpired(
        List<ArchivedSmsMessage> archived,
        DateTime now)
    {
        // AddMonths clamps to the last valid day, so at 31 March 10:00 the limit is 28 or 29
        // February 10:00; entries archived at or after it are kept, stored oldest first.
        DateTime retentionLimit = now.AddMonths(-1);
        return archived
            .Where(message => message.ArchivedAt >= retentionLimit)
            .OrderBy(message => message.ArchivedAt)
            .ToList();
    }

    private static string ClassifyMessage(string header, string body, out decimal? creditAmount)
    {
        creditAmount = null;
        UssdSettings settings = UssdSettingsStore.Load();
        // Supplier numbers are reduced to digits, and only those with at least four digits are
        // kept, because matching below is by containment and shorter runs would match many
        // senders.
        List<string> supplierSenders = new[]
            {
                settings.MobilisSupplierCredit?.SupplierNumber,
                settings.OoredooSupplierCredit?.SupplierNumber,
                settings.DjezzySupplierCredit?.SupplierNumber
            }
            .Where(number => !string.IsNullOrWhiteSpace(number))
            .Select(NormalizeNumber)
            .Where(number => number.Length >= 4)
            .ToList();

        string sender = NormalizeNumber(header);
        string normalizedBody = (body ?? string.Empty).ToLowerInvariant();
        // Supplier "0661 23 45 67" gives 0661234567 and matches any header whose digits contain
        // that exact run, such as "Tel 0661 234 567".
        bool senderMatchesSupplier = supplierSenders.Any(number =>
            sender.Contains(number, StringComparison.Ordinal));
        bool bodyLooksLikeCredit = normalizedBody.Contains("crédit", StringComparison.Ordinal) ||
            normalizedBody.Contains("credit", StringComparison.Ordinal) ||
            normalizedBody.Contains("recharge", StringComparison.Ordinal) ||
            normalizedBody.Contains("recharg", StringComparison.Ordinal) ||
            normalizedBody.Contains("versement", StringComparison.Ordinal) ||
            normalizedBody.Contains("aliment", StringComparison.Ordinal);
        // A credit needs an amount of at least 5000 plus either a supplier sender or a credit
        // keyword in the lowercased body; "Versement 10 000 DA" from any sender qualifies.
        if (TryExtractCreditAmount(body, out decimal amount) &&
            amount >= MinimumSupplierCreditDzd &&
            (senderMatchesSupplier || bodyLooksLikeCredit))
        {
            creditAmount = amount;
            return CategorySupplierCredit;
        }

        return CategoryOther;
    }

    private static bool TryExtractCreditAmount(string body, out decimal amount)
    {
        amount = 0m;
        // The amount is digits with space or dot thousands separators ("12 500", "12.500") or four
        // or more plain digits. It may be followed by ",00" or ".00" and must precede DA, DZD,
        // DINAR or DINARS in any case. The lookbehind stops a match from starting inside a longer
        // number.
        MatchCollection matches = Regex.Matches(
            body ?? string.Empty,
            @"(?<!\d)(?<amount>\d{1,3}(?:[ .]\d{3})+|\d{4,})(?:[\.,]00)?\s*(?:DA|DZD|DINAR|DINARS)\b",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        // The first match at or above the threshold wins: "1 200 DA fees, 20.000,00 DA" skips 1200
        // and returns 20000, because the cents lie outside the amount group.
        foreach (Match match in matches)
        {
            string normalized = NormalizeNumber(match.Groups["amount"].Value);
            if (decimal.TryParse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture, out amount) &&
                amount >= MinimumSupplierCreditDzd)
            {
                return true;
            }
        }

        return false;
    }

    private static string NormalizeNumber(string value)
    {
        return new string((value ?? string.Empty).Where(char.IsDigit).ToArray());
    }

    /// <summary>
    /// Must run under syncRoot. A missing file gives an empty list, and a JSON null also gives an
    /// empty list. A file that cannot be read or parsed raises InvalidOperationException.
    /// </summary>
    private static List<ArchivedSmsMessage> LoadUnsafe()
    {
        string archivePath = GetArchivePath();
        if (!File.Exists(archivePath))
        {
            return [];
        }

        try
        {
            string json = File.ReadAllText(archivePath, Encoding.UTF8);
            return JsonSerializer.Deserialize<List<ArchivedSmsMessage>>(json) ?? [];
        }
        catch
        {
            throw new InvalidOperationException(
                "The local SMS archive cannot be read. No SMS has been deleted from the SIM.");
        }
    }

    private static void SaveUnsafe(List<ArchivedSmsMessage> archived)
    {
        string archivePath = GetArchivePath();
        string directory = Path.GetDirectoryName(archivePath);
        if (!string.IsNullOrWhiteSpace(directory))
        {
            Directory.CreateDirectory(directory);
        }

        // The JSON is written in full to a sibling .tmp file and then moved over the archive, so
        // the archive is replaced by a complete file instead of being rewritten in place.
        string temporaryPath = archivePath + ".tmp";
        string json = JsonSerializer.Serialize(archived, new JsonSerializerOptions { WriteIndented = true });
        File.WriteAllText(temporaryPath, json, Encoding.UTF8);
        File.Move(temporaryPath, archivePath, overwrite: true);
    }
}
