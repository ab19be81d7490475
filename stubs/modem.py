#!/usr/bin/env python3
"""Stand-in for one operator's USB GSM modem (a device, not rebuilt): not part of the program.

Run as `modem.py OPERATOR` on stdin/stdout; socat gives it a pty (see with-modems.sh).
State lives in /tmp/flexy-modems/: OP-balance (DA), OP-inbox.txt (lines `sender|text`),
OP-sent.txt (lines `number|text` of the SMS sent). The SIM's transfer PIN is 1234.
"""
import os
import re
import sys
import time

STATE = "/tmp/flexy-modems"
PIN = "1234"
NETWORKS = {"MOBILIS": "Mobilis", "OOREDOO": "Ooredoo", "DJEZZY": "Djezzy"}


def state_path(operator, name):
    return os.path.join(STATE, f"{operator}-{name}")


def read_lines(operator, name):
    try:
        with open(state_path(operator, name), encoding="utf-8") as f:
            return f.read().splitlines()
    except FileNotFoundError:
        return []


def money(amount):
    return f"{amount:,.2f}".replace(",", " ").replace(".", ",") + " DA"


def ussd(operator, code):
    """Works a USSD code out against the operator's balance and answers it."""
    fields = code.strip().strip("*#").split("*")
    balance = int((read_lines(operator, "balance") or ["0"])[0])
    phones = [f for f in fields if re.fullmatch(r"0[5-7]\d{8}", f)]
    if phones and len(fields) >= 3:
        amount, pin = fields[-2], fields[-1]
        if pin != PIN:
            return "Code PIN incorrect. Transfert refuse."
        if not amount.isdigit() or int(amount) <= 0:
            return "Montant invalide."
        if int(amount) > balance:
            return f"Solde insuffisant ({money(balance)}). Transfert refuse."
        balance -= int(amount)
        with open(state_path(operator, "balance"), "w") as f:
            f.write(str(balance))
        return f"Transfert de {amount} DA vers {phones[0]} effectue. Nouveau solde: {money(balance)}"
    if len(fields) > 1 and re.fullmatch(r"\d{4}", fields[-1]) and fields[-1] != PIN:
        return "Code PIN incorrect."
    return f"{NETWORKS[operator]}: votre solde est de {money(balance)}"


def command(operator, line):
    """Answers one AT command line; returns (text to send, True when an SMS text follows)."""
    upper = line.upper()
    if upper in ("AT", "ATE0", "ATE1", "AT+CMGF=1"):
        return "\r\nOK\r\n", None
    if upper == "AT+CSQ":
        return "\r\n+CSQ: 21,99\r\n\r\nOK\r\n", None
    if upper == "AT+COPS?":
        return f'\r\n+COPS: 0,0,"{NETWORKS[operator]}",2\r\n\r\nOK\r\n', None
    match = re.fullmatch(r'AT\+CUSD=1,"([^"]*)"(,\d+)?', line, re.I)
    if match:
        return "\r\nOK\r\n", ussd(operator, match.group(1))
    match = re.fullmatch(r'AT\+CMGS="([^"]+)"', line, re.I)
    if match:
        return "\r\n> ", ("SMS", match.group(1))
    if upper == 'AT+CMGL="ALL"':
        stamp = time.strftime("%y/%m/%d,%H:%M:%S+04", time.localtime(os.path.getmtime(state_path(operator, "inbox.txt"))))
        out = ""
        for index, entry in enumerate(read_lines(operator, "inbox.txt"), 1):
            if "|" in entry:
                sender, text = entry.split("|", 1)
                out += f'\r\n+CMGL: {index},"REC READ","{sender}",,"{stamp}"\r\n{text}'
        return out + "\r\n\r\nOK\r\n", None
    match = re.fullmatch(r"AT\+CMGD=(\d+)", line, re.I)
    if match:
        lines = read_lines(operator, "inbox.txt")
        index = int(match.group(1))
        if not 1 <= index <= len(lines) or not lines[index - 1]:
            return "\r\n+CMS ERROR: 321\r\n", None
        lines[index - 1] = ""
        with open(state_path(operator, "inbox.txt"), "w", encoding="utf-8") as f:
            f.write("\n".join(lines) + "\n" if any(lines) else "")
        return "\r\nOK\r\n", None
    return "\r\nERROR\r\n", None


def main():
    operator = sys.argv[1]
    buffer = b""
    sms_to = None
    while True:
        chunk = os.read(0, 1024)
        if not chunk:
            return
        buffer += chunk
        while True:
            if sms_to:
                if b"\x1a" not in buffer:
                    break
                text, buffer = buffer.split(b"\x1a", 1)
                with open(state_path(operator, "sent.txt"), "a", encoding="utf-8") as f:
                    f.write(f"{sms_to}|{text.decode('utf-8', 'replace')}\n")
                sms_to = None
                reply, later = "\r\n+CMGS: 1\r\n\r\nOK\r\n", None
            else:
                match = re.search(rb"[\r\n]", buffer)
                if not match:
                    break
                line, buffer = buffer[:match.start()].decode("utf-8", "replace").strip(), buffer[match.end():]
                if not line:
                    continue
                reply, later = command(operator, line)
            os.write(1, reply.encode("utf-8"))
            if isinstance(later, tuple):
                sms_to = later[1]
            elif later:
                time.sleep(0.3)
                os.write(1, f'\r\n+CUSD: 0,"{later}",15\r\n'.encode("utf-8"))


if __name__ == "__main__":
    main()
