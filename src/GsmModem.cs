/*
 * Drives serial GSM modems with text-mode AT commands to send USSD codes, send, list and delete
 * SMS, and read the signal level and operator name. Each public method passes a lambda to
 * RunAsync, which turns echo off and then runs the lambda on a freshly opened port that is
 * disposed afterwards, so no connection state is kept between calls. Exchange writes one command
 * and polls the reply until it sees an error, the expected answer pattern or its deadline. The
 * replies are then parsed with regular expressions.
 */
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;

namespace FlexyUSSDWindows;

// The operators' USB GSM modems, driven with AT commands over a serial port.
// Each call opens the port off the UI thread; calls on one port wait for each other.
public static class GsmModem
{
    /// <summary>
    /// Matches OK only when it stands alone on a line: at the start of the reply or after CRLF, and
    /// followed by CRLF.
    /// </summary>
    private const string Ok = @"(^|\r\n)OK\r\n";
    /// <summary>
    /// Case-insensitive keys let "COM3" and "com3" share one semaphore; entries are created on
    /// first use and never removed.
    /// </summary>
    private static readonly Dictionary<string, SemaphoreSlim> portLocks = new(StringComparer.OrdinalIgnoreCase);

    public static Task<string> SendUssdAsync(string portName, string code)
    {
        // Waits up to 30 s for a +CUSD line that carries a quoted string and returns the text
        // inside the quotes.
        return RunAsync(portName, 3000, port =>
            Unquote(Exchange(port, $"AT+CUSD=1,\"{code}\",15", "\\+CUSD: *\\d+ *, *\"[^\"]*\"", 30000), "CUSD"));
    }

    public static Task SendSmsAsync(string portName, string number, string text)
    {
        return RunAsync(portName, 3000, port =>
        {
            // Text mode lets CMGS take the number in quotes and the message as plain characters.
            Exchange(port, "AT+CMGF=1", Ok, 3000);
            // The modem answers ">" when it is ready for the message text.
            Exchange(port, $"AT+CMGS=\"{number}\"", ">", 5000);
            // Ctrl-Z (0x1A) ends the message, so no CR is appended; a CR would otherwise become
            // part of the text.
            return Exchange(port, text + "\x1A", Ok, 30000, endLine: false);
        });
    }

    public static Task<List<(int SimIndex, string Header, string Body)>> ListSmsAsync(string portName)
    {
        return RunAsync(portName, 3000, port =>
        {
            Exchange(port, "AT+CMGF=1", Ok, 3000);
            string reply = Exchange(port, "AT+CMGL=\"ALL\"", Ok, 10000);
            // Group 1 is the SIM index, group 2 the sender and group 3 the timestamp; the header
            // is "sender timestamp". The lazy body runs up to the next +CMGL line or the closing
            // OK.
            return Regex.Matches(reply, "\\+CMGL: *(\\d+),\"[^\"]*\",\"([^\"]*)\",[^,]*,\"([^\"]*)\"[^\\r\\n]*\\r\\n([\\s\\S]*?)(?=\\r\\n\\+CMGL:|\\r\\n(?:\\r\\n)?OK\\r\\n)")
                .Cast<Match>()
                .Select(match => (int.Parse(match.Groups[1].Value), match.Groups[2].Value + " " + match.Groups[3].Value, match.Groups[4].Value))
                .ToList();
        });
    }

    public static Task DeleteSmsAsync(string portName, int simIndex)
    {
        return RunAsync(portName, 3000, port => Exchange(port, "AT+CMGD=" + simIndex, Ok, 5000));
    }

    public static Task<int> GetSignalAsync(string portName)
    {
        // If the reply has no +CSQ number, the group is empty and int.Parse throws a
        // FormatException.
        return RunAsync(portName, 3000, port =>
            int.Parse(Regex.Match(Exchange(port, "AT+CSQ", Ok, 3000), "\\+CSQ: *(\\d+)").Groups[1].Value));
    }

    public static Task<string> GetOperatorNameAsync(string portName)
    {
        // Uses a 2 s limit for both the echo step and COPS, which is shorter than the other calls.
        return RunAsync(portName, 2000, port => Unquote(Exchange(port, "AT+COPS?", Ok, 2000), "COPS"));
    }

    /// <summary>
    /// answerTimeout limits only the ATE0 step; each command inside work sets its own limit.
    /// </summary>
    private static async Task<T> RunAsync<T>(string portName, int answerTimeout, Func<SerialPort, T> work)
    {
        if (string.IsNullOrWhiteSpace(portName))
        {
            throw new InvalidOperationException("No modem port is set for this operator.");
        }

        SemaphoreSlim portLock;
        // The dictionary is not thread-safe, so lookup and insert happen under one lock.
        lock (portLocks)
        {
            if (!portLocks.TryGetValue(portName, out portLock))
            {
                portLocks[portName] = portLock = new SemaphoreSlim(1, 1);
            }
        }

        // The semaphore is released in finally, so a failed open or command still frees the port
        // for the next call.
        await portLock.WaitAsync().ConfigureAwait(false);
        try
        {
            return await Task.Run(() =>
            {
                // The port runs at 115200 baud with CR line endings.
                using var port = new SerialPort(portName, 115200) { NewLine = "\r", Encoding = Encoding.UTF8, ReadTimeout = 1000, WriteTimeout = 5000 };
                try
                {
                    port.Open();
                }
                catch (Exception ex)
                {
                    throw new IOException($"Cannot open the modem port {portName}: {ex.Message}", ex);
                }

                // Turning echo off keeps the typed command out of the buffer, so the buffer holds
                // only the modem's answer.
                Exchange(port, "ATE0", Ok, answerTimeout);
                return work(port);
            }).ConfigureAwait(false);
        }
        finally
        {
            portLock.Release();
        }
    }

    private static string Exchange(SerialPort port, string command, string answerPattern, int timeoutMilliseconds, bool endLine = true)
    {
        // Drops bytes left from earlier traffic or unsolicited notices so they are not read as
        // this command's answer.
        port.DiscardInBuffer();
        port.Write(endLine ? command + "\r" : command);
        var reply = new StringBuilder();
        DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMilliseconds);
        while (DateTime.Now < deadline)
        {
            // Mono's ReadExisting waits for a byte when none is there.
            reply.Append(port.BytesToRead > 0 ? port.ReadExisting() : string.Empty);
            string text = reply.ToString();
            // Errors are checked before success, so a reply that holds both counts as a refusal.
            // ERROR, +CME ERROR and +CMS ERROR all match.
            if (Regex.IsMatch(text, "(^|\\r\\n)(\\+CM[ES] )?ERROR"))
            {
                // Trim('\x1A') strips the Ctrl-Z from SMS text before it goes into the message.
                throw new IOException($"The modem on {port.PortName} refused {command.Trim('\x1A')}: {text.Trim()}");
            }

            if (Regex.IsMatch(text, answerPattern))
            {
                return text;
            }

            // Polls every 50 ms until the deadline.
            Thread.Sleep(50);
        }

        throw new TimeoutException($"The modem on {port.PortName} did not answer {command.Trim('\x1A')}.");
    }

    private static string Unquote(string reply, string command)
    {
        // Returns the first quoted value after "+COMMAND:", e.g. +COPS: 0,0,"NAME",2 gives NAME.
        // It returns an empty string when nothing matches.
        return Regex.Match(reply, $"\\+{command}: *[^\"\\r\\n]*\"([^\"]*)\"").Groups[1].Value;
    }
}
