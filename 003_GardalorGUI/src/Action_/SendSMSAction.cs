using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;

namespace Gardalor.Action_
{
    public class SendSMSAction : IAction
    {
        private const int ModemAnswerTimeoutMs = 5000;

        public List<GSMModem> Modems { get; set; }

        public int ModemIndex { get; set; } = -1;

        public string PhoneNumber { get; set; }

        public string SmsMessage { get; set; }

        public bool IsConfigurated
        {
            get
            {
                return Modems != null && ModemIndex >= 0 && ModemIndex < Modems.Count
                       && !string.IsNullOrEmpty(Modems[ModemIndex].portName)
                       && !string.IsNullOrEmpty(PhoneNumber);
            }
        }

        public bool TryRun()
        {
            if (!IsConfigurated)
            {
                return false;
            }

            var modem = Modems[ModemIndex];
            try
            {
                using (var port = new SerialPort(modem.portName, modem.baudRate > 0 ? modem.baudRate : 9600, modem.parity, modem.dataBits, modem.stopBits))
                {
                    port.ReadTimeout = ModemAnswerTimeoutMs;
                    port.WriteTimeout = ModemAnswerTimeoutMs;
                    port.NewLine = "\r";
                    port.Open();
                    if (!Command(port, "AT\r", "OK") || !Command(port, "AT+CMGF=1\r", "OK")
                        || !Command(port, "AT+CMGS=\"" + PhoneNumber + "\"\r", ">"))
                    {
                        return false;
                    }

                    return Command(port, (SmsMessage ?? string.Empty) + "\x1A", "OK");
                }
            }
            catch (Exception e)
            {
                Logger.GetLogger().LogException(e, "SMS test send failed");
                return false;
            }
        }

        private static bool Command(SerialPort port, string command, string expectedAnswer)
        {
            port.DiscardInBuffer();
            port.Write(command);
            var answer = string.Empty;
            var deadline = DateTime.UtcNow.AddMilliseconds(ModemAnswerTimeoutMs);
            while (DateTime.UtcNow < deadline)
            {
                answer += port.ReadExisting();
                if (answer.Contains(expectedAnswer))
                {
                    return true;
                }

                if (answer.Contains("ERROR"))
                {
                    return false;
                }

                Thread.Sleep(50);
            }

            return false;
        }

        public class GSMModem
        {
            public string modelName;

            public string portName;

            public int baudRate = -1;

            public Parity parity = Parity.None;

            public int dataBits = 8;

            public StopBits stopBits = StopBits.One;
        }
    }
}
