/*
 * Holds USSD code templates, serial port names and per-operator supplier credit settings, and
 * reads and writes them as indented JSON in the application-data folder. Load starts from a
 * default-filled UssdSettings and returns that object when the file is missing or any step throws.
 * Otherwise it repairs what it read: null values take the defaults, blank values of some templates
 * do too, and exact legacy template strings become the current defaults. The supplier numbers it
 * returns feed SmsArchiveStore's message classification.
 */
using System.Text.Json;

namespace FlexyUSSDWindows;

/// <summary>
/// There is one block per operator. Load replaces null strings and any minimum balance of zero or
/// less, and leaves the other values as stored.
/// </summary>
public class SupplierCreditSettings
{
    public bool IsActive { get; set; }
    public string SupplierNumber { get; set; } = string.Empty;
    public decimal RequestedCreditAmountDzd { get; set; }
    public decimal MinimumBalanceDzd { get; set; } = 2000m;
    public string RequestSmsText { get; set; } = "Bonjour, merci de créditer {amount} DA.";
    public DateTime? LastAutomaticRequestAt { get; set; }
}

public class UssdSettings
{
    /// <summary>
    /// Templates hold brace tokens such as {phone}, {amount}, {pin}, {fournisseur} and {offer}.
    /// These initializers are also the defaults that Load copies into null or outdated values.
    /// </summary>
    public string MobilisRechargeTemplate { get; set; } = "*633*{phone}*{fournisseur}*{amount}*{pin}#";
    public string OoredooRechargeTemplate { get; set; } = "*580*{phone}*{amount}*{pin}#";
    public string OperatorCRechargeTemplate { get; set; } = "*760*{phone}*{amount}*{pin}#";
    public string DjezzyFactureTemplate { get; set; } = "*761*{phone}*{amount}*{pin}#";
    public string DjezzyBonusTemplate { get; set; } = "*764#";
    public string DjezzyVerificationTemplate { get; set; } = "*762#";
    public string DjezzyActivTemplate { get; set; } = "*760*{phone}*{pin}#";
    public string OoredooOfferTemplate { get; set; } = "*585*{phone}*{offer}*{pin}#";
    public string MobilisSoldTemplate { get; set; } = "*632*01*{pin}#";
    public string OoredooSoldTemplate { get; set; } = "*200*{pin}#";
    public string MobilisPort { get; set; } = "COM4";
    public string OoredooPort { get; set; } = "COM12";
    public string DjezzyPort { get; set; } = string.Empty;
    public string DjezzyAdbDeviceSerial { get; set; } = string.Empty;
    public bool DjezzyUseAdb { get; set; }
    public string DjezzySoldTemplate { get; set; } = "*766#";
    /// <summary>
    /// A fresh object never has null blocks, but a JSON null can still produce one, and Load
    /// replaces it.
    /// </summary>
    public SupplierCreditSettings MobilisSupplierCredit { get; set; } = new();
    public SupplierCreditSettings OoredooSupplierCredit { get; set; } = new();
    public SupplierCreditSettings DjezzySupplierCredit { get; set; } = new();
    public string MobilisFournisseurCode { get; set; } = "04";
    public string MobilisActivTemplate { get; set; } = "*696*1*{phone}*{fournisseur}*{amount}*{pin}#";
}

public static class UssdSettingsStore
{
    private const string UssdSettingsFileName = "ussd-settings.json";
    /// <summary>
    /// Load compares these with ordinal equality, so a stored template that differs by even one
    /// character is kept as written.
    /// </summary>
    private const string LegacyMobilisRechargeTemplate = "*630*{phone}*04*{amount}*{pin}#";
    private const string LegacySelectableMobilisRechargeTemplate = "*630*{phone}*{fournisseur}*{amount}*{pin}#";
    private const string LegacyDjezzyRechargeTemplate = "*789*{phone}*{pin}*{amount}#";

    /// <summary>
    /// Name and code pairs; Load does not check the loaded supplier code against this table.
    /// </summary>
    public static readonly (string Name, string Code)[] MobilisFournisseurs =
    [
        ("POSTE", "01"),
        ("ASSILOU", "02"),
        ("A", "03"),
        ("GTS", "04"),
        ("MOBILIS", "05")
    ];

    private static string GetSettingsPath()
    {
        return ApplicationDataPaths.GetFilePath(UssdSettingsFileName);
    }

    public static UssdSettings Load()
    {
        var settings = new UssdSettings();
        var path = GetSettingsPath();
        if (!File.Exists(path)) return settings;

        // Any read or parse failure, including malformed JSON, falls back to defaults instead of
        // throwing, unlike SmsArchiveStore.LoadUnsafe.
        try
        {
            var json = File.ReadAllText(path, System.Text.Encoding.UTF8);
            var loaded = JsonSerializer.Deserialize<UssdSettings>(json);
            // A file holding just null deserializes to null and also yields the defaults.
            if (loaded == null) return settings;

            // Missing properties already keep their initializer values, because System.Text.Json
            // builds the object through its parameterless constructor; these lines catch
            // properties written as null.
            loaded.MobilisRechargeTemplate ??= settings.MobilisRechargeTemplate;
            loaded.OoredooRechargeTemplate ??= settings.OoredooRechargeTemplate;
            loaded.OperatorCRechargeTemplate ??= settings.OperatorCRechargeTemplate;
            loaded.DjezzyFactureTemplate ??= settings.DjezzyFactureTemplate;
            loaded.DjezzyBonusTemplate ??= settings.DjezzyBonusTemplate;
            loaded.DjezzyVerificationTemplate ??= settings.DjezzyVerificationTemplate;
            loaded.DjezzyActivTemplate ??= settings.DjezzyActivTemplate;
            loaded.OoredooOfferTemplate ??= settings.OoredooOfferTemplate;
            loaded.MobilisSoldTemplate ??= settings.MobilisSoldTemplate;
            loaded.OoredooSoldTemplate ??= settings.OoredooSoldTemplate;
            loaded.MobilisPort ??= settings.MobilisPort;
            loaded.OoredooPort ??= settings.OoredooPort;
            loaded.DjezzyPort ??= settings.DjezzyPort;
            loaded.DjezzyAdbDeviceSerial ??= settings.DjezzyAdbDeviceSerial;
            loaded.DjezzySoldTemplate ??= settings.DjezzySoldTemplate;
            loaded.MobilisSupplierCredit ??= new SupplierCreditSettings();
            loaded.OoredooSupplierCredit ??= new SupplierCreditSettings();
            loaded.DjezzySupplierCredit ??= new SupplierCreditSettings();
            // Runs after the null checks above, so every block passed in exists.
            NormalizeSupplierSettings(loaded.MobilisSupplierCredit);
            NormalizeSupplierSettings(loaded.OoredooSupplierCredit);
            NormalizeSupplierSettings(loaded.DjezzySupplierCredit);
            loaded.MobilisFournisseurCode ??= settings.MobilisFournisseurCode;
            loaded.MobilisActivTemplate ??= settings.MobilisActivTemplate;

            // An exact legacy string is swapped for the current default, so a stored
            // "*630*{phone}*04*{amount}*{pin}#" becomes the present recharge template.
            if (loaded.MobilisRechargeTemplate == LegacyMobilisRechargeTemplate ||
                loaded.MobilisRechargeTemplate == LegacySelectableMobilisRechargeTemplate)
            {
                loaded.MobilisRechargeTemplate = settings.MobilisRechargeTemplate;
            }

            // For this template and the ones below, a blank string counts like null. The port and
            // serial fields keep an empty value.
            if (loaded.OperatorCRechargeTemplate == LegacyDjezzyRechargeTemplate ||
                string.IsNullOrWhiteSpace(loaded.OperatorCRechargeTemplate))
            {
                loaded.OperatorCRechargeTemplate = settings.OperatorCRechargeTemplate;
            }

            if (string.IsNullOrWhiteSpace(loaded.DjezzyFactureTemplate))
            {
                loaded.DjezzyFactureTemplate = settings.DjezzyFactureTemplate;
            }

            if (string.IsNullOrWhiteSpace(loaded.DjezzyBonusTemplate))
            {
                loaded.DjezzyBonusTemplate = settings.DjezzyBonusTemplate;
            }

            if (string.IsNullOrWhiteSpace(loaded.DjezzySoldTemplate))
            {
                loaded.DjezzySoldTemplate = settings.DjezzySoldTemplate;
            }

            if (string.IsNullOrWhiteSpace(loaded.DjezzyVerificationTemplate))
            {
                loaded.DjezzyVerificationTemplate = settings.DjezzyVerificationTemplate;
            }

            if (string.IsNullOrWhiteSpace(loaded.DjezzyActivTemplate))
            {
                loaded.DjezzyActivTemplate = settings.DjezzyActivTemplate;
            }

            return loaded;
        }
        catch
        {
            return settings;
        }
    }

    /// <summary>
    /// Overwrites the file directly and writes every property of the object.
    /// </summary>
    public static void Save(UssdSettings settings)
    {
        var path = GetSettingsPath();
        var json = JsonSerializer.Serialize(settings, new JsonSerializerOptions
        {
            WriteIndented = true
        });
        File.WriteAllText(path, json, System.Text.Encoding.UTF8);
    }

    private static void NormalizeSupplierSettings(SupplierCreditSettings settings)
    {
        settings.SupplierNumber ??= string.Empty;
        settings.RequestSmsText ??= "Bonjour, merci de créditer {amount} DA.";
        // A minimum balance of 0 or -50 becomes 2000, while 1500 is kept.
        if (settings.MinimumBalanceDzd <= 0) settings.MinimumBalanceDzd = 2000m;
    }
}
