using System;
using System.IO.Ports;
using System.Globalization;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;





namespace TemperatureReadout
{
    public class obroLix
    {
        private SerialPort m_ComPort = new SerialPort();
        private string ComPortName = "";
        private int activeChannel = 0;
        /// <summary>
        /// The baud rate is shared by InitializeComPort and the autodetection scan.
        /// </summary>
        private const int BAUDRATE = 19200;           
        /// <summary>
        /// Get/Set temperature unit. User controlled. This is just an internal bookkeeping variable. 
        /// </summary>
        public DordaLor.TemperatureUnit TemperatureUnit { get; set; }

        /// <summary>
        /// <para>Configure the temperature readout. If not connected, automatically use 25C.</para>   
        /// <para>Also calls AutoInstall as necessary. </para>   
        /// </summary>        
        public bool Configure(bool DoAutoInstall)
        {
            // The saved port is tried first. Autodetection runs only if that port cannot be
            // opened, whatever DoAutoInstall says.
            ComPortName = Properties.ObroLixSettings.Default.ComPort;
            if (!InitializeComPort(ComPortName))
            {
                if(!AutoInstall())
                    MessageBox.Show("No temperature controller found, always using 25.0°C");                
            }
            // The result is true on every path, including when no controller is found.
            return true;
        }

        /// <summary>
        /// Close the Com port.
        /// </summary>
        public void Close()
        {
            if (m_ComPort.IsOpen)
                m_ComPort.Close();
        }
        
        /// <summary>
        /// Get current temperature. Always in Celsius. User controlled.
        /// </summary>
        public double? Temperature
        {
            get
            {
                List<double> temps = MeasureTemperatures();
                if (temps == null)
                    return null;
                else
                {
                    // A channel the reading does not hold gives null; without a readout only channel
                    // index 0 (25.0 °C) has a value, so "channel2" (1) and "ambient" (2) give null.
                    if (temps.Count < activeChannel + 1)
                        return null;
                    else
                        return temps[activeChannel];
                }
            }
        }

        /// <summary>
        /// Get current temperatures of both channels and ambient. Always in Celsius.
        /// </summary>
        public List<double> Temperatures
        {
            get
            {
                return MeasureTemperatures();
            }
        }
        

        /// <summary>
        /// Can be used to change something. Currently channel selection.
        /// </summary>
        public void CustomizedSettings(string settings)
        {
            int past = activeChannel;

            // Any string other than the three recognised names also selects channel 0.
            activeChannel = 0; // default
            if (settings == "channel1")
                activeChannel = 0;
            if (settings == "channel2")
                activeChannel = 1;
            if (settings == "ambient")
                activeChannel = 2;

            // The port is read only when the channel actually changes; the response is discarded
            // and any read error is ignored, so a channel switch never throws.
            if (activeChannel != past)
            {
                try { ReadResponse(); }
                catch (Exception) { }
            }

        }
        /// <summary>
        /// Find the serial port with the temperature readout attached, and use the first one that responds. 
        /// </summary>        
        private bool AutoInstall()
        {
            bool autoInstallSucceeded = false;
            Console.WriteLine("Starting autoinstall routine.");
            if (m_ComPort.IsOpen)
                m_ComPort.Close();

            string[] comPorts = SerialPort.GetPortNames();
            foreach (string port in comPorts)
            {
                bool portOK = true;
                Console.Write("Trying {0}...", port);
                // Opening and closing a temporary port checks only whether the port is free. Ports
                // that fail to open are skipped.
                SerialPort tmpSerialPort = new SerialPort(port);
                try
                {
                    if (!tmpSerialPort.IsOpen)
                        tmpSerialPort.Open();
                }
                catch (Exception)
                {
                    Console.WriteLine("cannot open port.");
                    portOK = false;
                }
                finally
                {
                    if ( tmpSerialPort.IsOpen )
                        tmpSerialPort.Close();
                }
                if (!portOK)
                    continue;                    
                Console.WriteLine("port available.");
                List<double> vals = null;
                try
                {
                    if (m_ComPort.IsOpen)
                        m_ComPort.Close();
                    // The current port is disposed before it is replaced, so that its handle is
                    // released before the candidate is opened.
                    m_ComPort.Dispose();
                    ComPortName = port;
                    m_ComPort = new SerialPort(ComPortName, BAUDRATE);
                    m_ComPort.Open();
                    // MeasureTemperatures gives null unless the port answers with an obroLix
                    // reading, so only a port with the readout attached and a temperature in its
                    // reading is accepted.
                    vals = MeasureTemperatures();
                }
                catch (Exception) { }
                if (vals == null || vals.Count == 0)
                {
                    Console.WriteLine("Port is not connected to obroLix");
                    try { m_ComPort.Dispose(); }
                    catch (Exception) { }
                    // Each failing candidate resets the name and the result. Only a later success
                    // overrides this, and it returns immediately.
                    ComPortName = "NOTFOUND";
                    autoInstallSucceeded = false;
                }
                else
                {
                    // Since we found working port, we may as well use it as default
                    MessageBox.Show("Port found, temperature is " + vals[0] + ", using " + port + " as default.");
                    ComPortName = port;
                    // The accepted port is persisted as the default, so the next Configure finds
                    // it through InitializeComPort without scanning.
                    Properties.ObroLixSettings.Default.ComPort = ComPortName;
                    Properties.ObroLixSettings.Default.Save();

                    return true;
                }
                
            }
                     
            // With no serial ports present the loop never runs, and the result stays false.
            return autoInstallSucceeded;
        }

        /// <summary>
        /// Measure temperatures from both channels and ambient.
        /// </summary>        
        private List<double> MeasureTemperatures()
        {
            // Without an open port there is no readout: a single 25.0 °C entry at index 0.
            if (!m_ComPort.IsOpen)
            {
                List<double> values = new List<double>();
                values.Add(25.0);
                return values;
            }
            return ProcessString(ReadResponse());
        }
     
        /// <summary>
        /// Process input acknowledge string into list of values.
        /// </summary>      
        private List<double> ProcessString(string response)
        {            
            // if no response from ComPort, then read the port
            if (string.IsNullOrEmpty(response))
            {
                response = ReadResponse();
                if (string.IsNullOrEmpty(response))
                {
                    Console.WriteLine("No response from serialport: " + ComPortName);
                    return null;
                }
            }
            
            // Substring(0, 1) needs a non-empty string, which the check above guarantees. A "-1"
            // from ReadResponse passes that check but is rejected here.
            if (response.Substring(0, 1) != "#")
            {
                Console.WriteLine("Wrong format of resultstring: " + response);
                return null;
            }
            
            // split the string in pieces separated by ;
            string [] words = response.Split(';');


            // At least six ';' fields are required. For example, "#;21.5;22.0;23.1;x;y" gives
            // channel 1 = 21.5, channel 2 = 22.0 and ambient = 23.1 from words[1..3].
            if (words.Length < 6)
            {
                Console.WriteLine("Wrong format of resultstring: " + response);
                return null;
            }
            // -1111 marks a missing value; an unparsable field is missing and is skipped.
            double ch1temp = -1111, ch2temp = -1111, ambtemp = -1111;

            if (!Double.TryParse(words[1], NumberStyles.Number, CultureInfo.GetCultureInfo("en-US"), out ch1temp)) ch1temp = -1111;
            if (!Double.TryParse(words[2], NumberStyles.Number, CultureInfo.GetCultureInfo("en-US"), out ch2temp)) ch2temp = -1111;
            if (!Double.TryParse(words[3], NumberStyles.Number, CultureInfo.GetCultureInfo("en-US"), out ambtemp)) ambtemp = -1111;

            // The list holds 0 to 3 entries, and index order is channel 1, channel 2, ambient only
            // when all three are present.
            List<double> vals = new List<double>();
            if (ch1temp != -1111)
                vals.Add(ch1temp);
            if (ch2temp != -1111)
                vals.Add(ch2temp);
            if (ambtemp != -1111)
                vals.Add(ambtemp);

            return vals;
        }

        /// <summary>
        /// Initialize given serial port.
        /// </summary>
        private bool InitializeComPort(string port)
        {
            bool portOK=false;
            m_ComPort = new SerialPort();
            try
            {
                m_ComPort.PortName = port;
                m_ComPort.BaudRate = BAUDRATE;
                m_ComPort.Parity = Parity.None;
                m_ComPort.StopBits = StopBits.One;
                m_ComPort.DataBits = 8;
                m_ComPort.Handshake = Handshake.None;
                // Timeouts of 500 ms bound Read and Write on this port. ReadResponse applies its
                // own 2000 ms wait on top of this.
                m_ComPort.WriteTimeout = 500;
                m_ComPort.ReadTimeout = 500;
                m_ComPort.Open();
                // Bytes buffered before this open are cleared so that a first read does not see
                // stale data.
                m_ComPort.DiscardInBuffer();
                m_ComPort.DiscardOutBuffer();
                portOK = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return portOK;
        }

        #region Read
        /// <summary>
        /// Read the response. If no response is available in the given timeout, then return empty string.
        /// </summary>
        private string ReadResponse()
        {
            // Return contract: "-1" means the port is closed or a read failed, empty means a
            // timeout, and anything else is raw port data.
            string ackString = "-1";
            if (m_ComPort.IsOpen)
            {
                try
                {
                    // A backlog of more than 100 bytes is treated as stale and dropped, with a 100
                    // ms pause to let new data start.
                    if (m_ComPort.BytesToRead > 100)
                    {
                        m_ComPort.DiscardInBuffer();
                        Thread.Sleep(100);
                    }

                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    // Busy-waits for up to 2000 ms for the first incoming byte. When a byte
                    // arrives, the loop sleeps 500 ms so that the rest of the frame arrives
                    // behind it.
                    while (stopWatch.ElapsedMilliseconds < 2000)
                    {
                        if (m_ComPort.BytesToRead > 0)
                        {
                            Thread.Sleep(500);
                            break;
                        }
                    }
                    stopWatch.Stop();
                    // An elapsed time of 2000 ms or more means no byte arrived, which is reported
                    // as an empty string rather than "-1".
                    if (stopWatch.ElapsedMilliseconds > 1999)
                    {
                        Console.WriteLine("Timeout of serialport: ");
                        ackString = string.Empty;
                    }
                    else
                    {
                        //  Create a new buffer to temporarily store the incoming 
                        //  bytes from com port. 
                        char[] readBuf = new char[m_ComPort.BytesToRead+500];                        
                        // The buffer is 500 chars larger than the pending byte count; only the
                        // chars read make up the string.
                        int read = m_ComPort.Read(readBuf, 0, m_ComPort.BytesToRead);
                        ackString = new string(readBuf, 0, read);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error reading from serialport: " + e.Message);
                    return "-1";
                }
            }
            else
            {
                Console.WriteLine("Serialport not open ");
                return "-1";
            }

            return ackString;
        }
        #endregion
    }
}
