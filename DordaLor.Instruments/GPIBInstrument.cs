/*
 * Talks to a message-based instrument over GPIB through a VISA session and serves as the base
 * class for specific instruments. Initialize opens the session from the board and primary address
 * and marks the instrument online. It then checks the *IDN? reply against an expected prefix and
 * calls the virtual InstrumentSpecificInitializer, so subclasses can query and configure the
 * device over the open session. Query, WriteInstrument and ReadInstrument return an empty string
 * or false when the instrument is offline, the session is closed or a VISA call throws; they log
 * the exception message instead of passing it on. Close disposes the session and clears it.
 */
using System;
using System.Linq;
using DordaLor.Enumerations;
using log4net;
using System.Windows.Forms;
using System.Timers;
using NationalInstruments.VisaNS;

namespace DordaLor.Instruments
{
    /// <remarks>
    /// For description of GPIB commands and registers see http://awbftp.fnal.gov/bigclog-archive/GPIB_REF.pdf
    /// </remarks>
    public class GPIBInstrument : Instrument
    {
        private ILog log = LogManager.GetLogger("DordaLor.Instruments.GPIBInstrument");

        /// <summary>
        /// Set by Initialize, either from the caller's parameters or to a default of board 0,
        /// primary address 24 with an empty IDN, so no ID check is made.
        /// </summary>
        protected GPIBParameters GpibParameters;
        /// <summary>
        /// Written by the timer's Elapsed handler, which runs on a thread-pool thread, and polled
        /// by WaitForStatusByte.
        /// </summary>
        private bool TimedOut;
        /// <summary>
        /// Null means no session is open; Initialize replaces it and Close disposes it and sets it
        /// back to null.
        /// </summary>
        private MessageBasedSession session;

        public GPIBInstrument()
        {
        }

        /// <summary>
        /// Instrument-specific initializer, this will be called from the generic one.
        /// </summary>
        protected virtual void InstrumentSpecificInitializer()
        {
            return;
        }

        protected bool SessionIsOpen
        {
            get
            {
                return session != null;
            }
        }

        #region IInstrument Members

        public override bool LoadConfiguration()
        {
            return false;
        }

        public override bool SaveConfiguration()
        {
            return false;
        }

        public override bool Reset()
        {
            return true;
        }

        /// <summary>
        /// Returns false if the device gives no *IDN? reply, if the reply does not start with the
        /// expected IDN, or if opening or querying throws; the result is also stored in isOnline.
        /// An ID mismatch still runs the subclass initializer. A reply shorter than the expected
        /// IDN makes Substring throw, and the catch turns that into false.
        /// </summary>
        public override bool Initialize(IInstrumentParameters parameters)
        {
            bool res = true;
            
            if (parameters == null)
            {
                this.GpibParameters = new GPIBParameters {Board = 0, PrimaryAddress = 24, 
                    SecondaryAddress = 0, IDN = "" };
            }
            else
            {
                this.GpibParameters = (GPIBParameters)parameters;
            }

            try
            {
                // Any earlier session is disposed before a new one is opened, so calling
                // Initialize again reuses no old session.
                if (SessionIsOpen)
                    session.Dispose();
                session = (MessageBasedSession)ResourceManager.GetLocalManager().Open(GpibParametersToResourceName(GpibParameters));

                // Must be set before the *IDN? query, because Query returns an empty string while
                // the instrument is offline.
                isOnline = true;

                string idn = Query("*IDN?");
                if (idn == "")
                {
                    isOnline = false;
                    return false;
                }
                if (GpibParameters.IDN != "" && idn.Substring(0, GpibParameters.IDN.Length) != GpibParameters.IDN)
                {
                    res = false;
                    this.WriteLine("Returned ID of instrument " + idn + " is not as requested");
                }

                this.InstrumentSpecificInitializer();
            }
            catch (Exception e)
            {
                log.Warn(e.Message);
                res = false;
            }

            isOnline = res;
            return res;
        }

        /// <summary>
        /// Convert GpibParameters to a VISA-compatible resource name
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static string GpibParametersToResourceName(GPIBParameters parameters)
        {
            // Example: board 0 and primary address 24 give GPIB0::24::INSTR; SecondaryAddress and
            // IDN are not used.
            return "GPIB" + parameters.Board + "::" + parameters.PrimaryAddress + "::INSTR";
        }

        #endregion

        public override bool Close()
        {
            if (SessionIsOpen)
            {
                session.Dispose();
                session = null;
            }
            return true;
        }

        /// <summary>
        /// Query device for string outcome. Use this function instead of Write followed by Read
        /// </summary>
        /// <param name="stringToWrite"></param>
        /// <returns></returns>
        public string Query(string stringToWrite)
        {
            if (!isOnline || !SessionIsOpen)
                return "";
            try
            {
                // Typed escape text such as backslash-n becomes a real newline before sending, and
                // trailing newline and carriage-return characters are stripped from the reply. The
                // copy passed to WriteLine shows any inner line breaks as escape text, so it stays
                // on one line.
                string reply = session.Query(ReplaceCommonEscapeSequences(stringToWrite)).TrimEnd('\n', '\r');
                this.WriteLine(InsertCommonEscapeSequences(reply));
                return reply;
            }
            catch (Exception e)
            {
                log.Warn(e.Message);
                return "";
            }
        }

        /// <summary>
        /// Write string to instrument
        /// </summary>
        /// <param name="stringToWrite"></param>
        /// <returns></returns>
        public bool WriteInstrument(string stringToWrite)
        {
            if (!isOnline || !SessionIsOpen)
                return false;
            try
            {
                session.Write(ReplaceCommonEscapeSequences(stringToWrite));
                return true;
            }
            catch (Exception e)
            {
                log.Warn(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Read string from instrument
        /// </summary>
        /// <returns></returns>
        public string ReadInstrument()
        {
            if (!isOnline || !SessionIsOpen)
                return "";
            try
            {
                string reply = session.ReadString().TrimEnd('\n', '\r');
                this.WriteLine(InsertCommonEscapeSequences(reply));
                return reply;
            }
            catch (Exception e)
            {
                log.Warn(e.Message);
                return "";
            }
        }

        /// <summary>
        /// Wait for device to send RQS (Request for Service) or stop responding. Use this function at the end of your program (before disposing the device)
        /// </summary>
        public bool WaitForStatusByte(int timeOut)
        {
            // Polls the status byte every 10 ms until the request-service bit is set, then returns
            // true. It returns false when the timer fires after timeOut milliseconds, when the
            // session is closed or when VISA throws. It does not check isOnline.
            if (!SessionIsOpen)
                return false;
            TimedOut = false;
            using (System.Timers.Timer timer = new System.Timers.Timer(timeOut))
            {
                // Fires only once; Elapsed sets TimedOut, which ends the polling loop.
                timer.AutoReset = false;
                timer.Elapsed += timer_Elapsed;
                timer.Start();
                try
                {
                    while (!TimedOut)
                    {
                        if ((session.ReadStatusByte() & StatusByteFlags.RequestingService) != 0)
                            return true;
                        System.Threading.Thread.Sleep(10);
                    }
                }
                catch (Exception e)
                {
                    log.Warn(e.Message);
                }
            }
            return false;
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            TimedOut = true;
        }

        protected static string ReplaceCommonEscapeSequences(string s)
        {
            // Example: the two characters backslash and n become one newline character;
            // InsertCommonEscapeSequences does the reverse.
            return s.Replace("\\n", "\n").Replace("\\r", "\r");
        }

        protected static string InsertCommonEscapeSequences(string s)
        {
            return s.Replace("\n", "\\n").Replace("\r", "\\r");
        }
    }
}
