/*
 * Reads a vehicle's pending, stored and permanent trouble codes through an adapter and shows them
 * on one page. The toolbar button starts a background task that opens the device and checks that
 * it answers "0100". It then queries modes 0x07, 0x03 and 0x0A in turn through ReadCodesForMode.
 * That method parses the adapter's text reply into byte lists, strips the response echo and passes
 * them to DecodeVehicleTroubleCodes, which turns each byte pair into a five-character code.
 * FormatCodeArray lays the codes out three per line, and every label change is posted to the main
 * thread with Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using EvraNo.VehicleApi;
using EvraNo.Debug;


namespace Jalrabex.Views
{
    /// <summary>
    /// Holds all state for the diagnostics screen. The result labels and the toolbar item are
    /// created once, then changed by the button handler and by callbacks posted to the main thread.
    /// </summary>
    class DiagnosticsPage : ContentPage
    {
        /// <summary>
        /// Single-column grid that the constructor fills with eleven equal star rows.
        /// </summary>
        Grid layout = new Grid();
      
        /// <summary>
        /// Heading placed in row 1. It is kept in a field but never changed after construction.
        /// </summary>
        Label VehicleTitle = new Label { Text = "Trouble Codes", HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 22, FontAttributes = FontAttributes.Bold };

        /// <summary>
        /// Result label for mode 0x07. It starts as "-" and is reset to "-" on each read. It ends
        /// up holding formatted codes, "No codes" or "Communication error".
        /// </summary>
        Label LabelCodesPending = new Label
        {
            Text = "-",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Color.FromRgba(0, 0, 0, 0.50),
        };

        /// <summary>
        /// Result label for mode 0x03, filled in the same way as LabelCodesPending.
        /// </summary>
        Label LabelCodesStored = new Label
        {
            Text = "-",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Color.FromRgba(0, 0, 0, 0.50)
        };
       
        /// <summary>
        /// Result label for mode 0x0A, filled in the same way as the other two result labels.
        /// </summary>
        Label LabelCodesPermanent = new Label
        {
            Text = "-",
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            FontSize = 16,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Color.FromRgba(0, 0, 0, 0.50)
        };

        /// <summary>
        /// Toolbar entry that starts a read. Its Text shows "Communicating" while the background
        /// task runs.
        /// </summary>
        ToolbarItem ReadCodesButton = new ToolbarItem();

        /// <summary>
        /// Read by the command's canExecute lambda. After every change, ChangeCanExecute must be
        /// called, or the toolbar item keeps showing its old enabled state.
        /// </summary>
        bool ReadCodesButtonEnabled = true;


        /// <summary>
        /// Builds the grid, then wires the toolbar command. Rows 0, 5 and 8 get no child, so they
        /// stay as empty equal-height gaps above the title and between the three groups.
        /// </summary>
        public DiagnosticsPage()
        {
            //Define the layout, add gaps
            for (int i = 0; i < 11; i++)
                layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            //Add the list heading
            layout.Children.Add(VehicleTitle, 0, 1);

            // One-unit grey divider in row 2, under the title.
            layout.Children.Add(new BoxView { Color = Color.FromRgba(0.5, 0.5, 0.5, 0.75), HeightRequest = 1 }, 0, 2);

            // Headings and their value labels fill rows 3–4, 6–7 and 9–10. The headings are not
            // kept in fields because their text never changes.
            layout.Children.Add(new Label { Text = "Pending", HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 16, FontAttributes = FontAttributes.Bold }, 0, 3);
           
            layout.Children.Add(LabelCodesPending, 0, 4);

            layout.Children.Add(new Label { Text = "Stored", HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 16, FontAttributes = FontAttributes.Bold }, 0, 6);
            
            layout.Children.Add(LabelCodesStored, 0, 7);
           
            layout.Children.Add(new Label { Text = "Permanent", HorizontalOptions = LayoutOptions.CenterAndExpand, FontSize = 16, FontAttributes = FontAttributes.Bold }, 0, 9);
           
            layout.Children.Add(LabelCodesPermanent, 0, 10);

            //Final assignment of the scrollable layout to the page
            this.Content = new ScrollView { Content = layout };

            // Initial toolbar state. The completion callback in HandleButtonReadCodes restores
            // these same two values after each read.
            ReadCodesButton.Text = "Read Codes";
            ReadCodesButtonEnabled = true;
            // The canExecute lambda reads ReadCodesButtonEnabled each time the command is queried,
            // so toggling the field and calling ChangeCanExecute is enough to grey the item out.
            ReadCodesButton.Command = new Command(() => HandleButtonReadCodes(), () => ReadCodesButtonEnabled );             
            this.ToolbarItems.Add(ReadCodesButton);

        }

       
        /// <summary>
        /// Runs on the UI thread when the toolbar item is tapped. It clears old results and
        /// disables the button, then moves all device work into Task.Run so the blocking reads
        /// happen off the UI thread.
        /// </summary>
        private void HandleButtonReadCodes()
        {
           

            // Resetting to the placeholder first means a label still showing "-" after a read
            // marks a mode that was never reached.
            LabelCodesPending.Text = "-";
            LabelCodesStored.Text = "-";
            LabelCodesPermanent.Text = "-";

            ReadCodesButton.Text = "Communicating";

            // The button is disabled before the task starts, so a second tap cannot begin an
            // overlapping read on the same device.
            ReadCodesButtonEnabled = false;
            ((Command)ReadCodesButton.Command).ChangeCanExecute();
            

            Task.Run(() =>
            {
                // Any exception from opening the device, talking to it or parsing its replies ends
                // the whole read. The exception text is logged and all three labels are set to
                // "Communication error".
                try
                {
                    ConnectToElm();
                }
                catch (Exception ex)
                {
                    DebugLog.AddStringInternal(ex.ToString());
                    DisplayError();
                }

                // Reached after both success and failure, because the catch above does not
                // rethrow. The toolbar text and command state are UI objects, so they are restored
                // on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ReadCodesButton.Text = "Read Codes";
                    ReadCodesButtonEnabled = true;
                    ((Command)ReadCodesButton.Command).ChangeCanExecute();
                });
            });
        }
        /// <summary>
        /// Opens the adapter and reads all three modes. The finally block closes the device even
        /// when ReadCodes throws, and that exception still reaches the catch in
        /// HandleButtonReadCodes. A null device from OpenDeviceInternal is reported through
        /// DisplayError instead.
        /// </summary>
        private void ConnectToElm()
        {
            
           
            DeviceElm device = DeviceElm.OpenDeviceInternal();

            if (device != null)
            {
                try
                {
                    ReadCodes(device);
                }
                finally
                {
                    device.CloseDevice();
                }
            }
            else
            {
                DisplayError();
            }
        }

        /// <summary>
        /// Sends "0100" and requires a reply starting with "41 00" before reading any codes; any
        /// other reply shows the error on all labels. Each mode is read and its label update posted
        /// before the next mode is queried, so the groups fill in one at a time.
        /// </summary>
        private void ReadCodes(DeviceElm device)
        {
            device.WriteString("0100\r\n");
            string Response = device.ReadLine(10000);
            if (Response.StartsWith("41 00"))
            {
                DebugLog.AddStringUser("Reading pending codes");
                // The resulting list is a local captured by the posted lambda, so the main thread
                // formats it later without touching the device.
                List<string> Pending = ReadCodesForMode(device, 0x07);

                Device.BeginInvokeOnMainThread(() =>
                {
                    LabelCodesPending.Text = FormatCodeArray(Pending);
                });

                DebugLog.AddStringUser("Reading stored codes");
                // Stored codes come from mode 0x03, parsed the same way as the pending ones.
                List<string> Stored = ReadCodesForMode(device, 0x03);

                Device.BeginInvokeOnMainThread(() =>
                {
                    LabelCodesStored.Text = FormatCodeArray(Stored);
                });


                DebugLog.AddStringUser("Reading permanent codes");
                // Permanent codes come from mode 0x0A. This is the last query before ConnectToElm
                // closes the device.
                List<string> Permanent = ReadCodesForMode(device, 0x0A);

                Device.BeginInvokeOnMainThread(() =>
                {
                    LabelCodesPermanent.Text = FormatCodeArray(Permanent);
                });


            }
            else
            {
                DisplayError();
            }
        }

        /// <summary>
        /// Joins the codes with spaces and breaks the line after every third code. For example,
        /// ["P0133","P0171","C0035","U0100"] builds "P0133 P0171 C0035\nU0100 ", which the trims
        /// turn into "P0133 P0171 C0035\nU0100". A null or empty list gives "No codes".
        /// </summary>
        private string FormatCodeArray(List<string> Codes)
        {
            string Output = "";
            int NewLineCount = 0;
            if (Codes == null || Codes.Count == 0)
            {
                Output = "No codes";
            }
            else
            {
                foreach (string Line in Codes)
                {
                    Output += Line;
                    NewLineCount++;

                    // The counter resets after each newline, so the three-per-line pattern repeats
                    // for any number of codes.
                    if (NewLineCount == 3)
                    {
                        Output += "\n";
                        NewLineCount = 0;
                    }
                    else
                    {
                        Output += " ";
                    }
                }
            }

            // Spaces are trimmed before the newline. With exactly three codes the text ends in
            // "\n"; with four it ends in " ". Each trim handles one of those two endings.
            Output = Output.TrimEnd(' ');
            Output = Output.TrimEnd('\n');

            return Output;
        }
        

        /// <summary>
        /// Reads one mode. It asks the adapter for its protocol number, sends the mode as two hex
        /// digits, and splits the reply into byte lists keyed by message index. It keeps only lists
        /// whose first byte is 0x40 + Mode, then decodes them. A reply containing "NO DATA" returns
        /// an empty list.
        /// </summary>
        private List<string> ReadCodesForMode(DeviceElm device,byte Mode)
        {
            List<string> Codes = new List<string>();

            // The protocol is queried again for every mode. The answer decides how many leading
            // bytes are dropped from each message later on.
            device.WriteString("ATDPN\r\n");

            string Protocol = device.ReadLine(500);

            // Spaces, carriage returns and the prompt character are removed, and only the last
            // character is kept. For example, "6\r>" becomes "6". That character must be a hex
            // digit, or Convert.ToInt32 throws and the read ends with the error display.
            Protocol = Protocol.Replace(" ", "");
            Protocol = Protocol.Replace("\r", "");
            Protocol = Protocol.Replace(">", "");
            Protocol = Protocol.Substring(Protocol.Length - 1);

            bool twodigit = false;

            int ProtocolNumber = Convert.ToInt32(Protocol, 16);

            // Protocol numbers 6 through C set twodigit, so one more byte after the 0x40 + Mode
            // byte is discarded. Values 1 to 5, 0 and D to F keep the default of dropping only
            // that first byte.
            switch (ProtocolNumber)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    {
                        twodigit = false;
                        break;
                    }
                case 6:
                case 7:
                case 8:
                case 9:
                case 0xA:
                case 0xB:
                case 0xC:
                    {
                        twodigit = true;
                        break;
                    }
            }

            // BitConverter formats a single byte as two uppercase hex digits, so 0x07 is sent as
            // "07" and 0x0A as "0A". The Replace has no dash to remove for a single byte.
            string CodeMode = System.BitConverter.ToString(new byte[] { Mode }).Replace("-", string.Empty);
            device.WriteString(CodeMode + "\r\n");

            // The reply is split on carriage returns below, so one ReadLine result may hold
            // several message lines.
            string CodeResponse = device.ReadLine(2000);

            //Make some inital checks on the response.
            if (CodeResponse.Contains("NO DATA"))
            {
                return Codes;
            }

            //Quick fun handler to strip off ATSH and data lines
            Dictionary<uint, List<byte>> DataPayload = new Dictionary<uint, List<byte>>();

            string[] SingleLines = CodeResponse.Split('\r');
            foreach (string Line in SingleLines)
            {
                //Skip any zero length responses
                if (Line.Length >= 6)
                {
                    // Numbered lines carry a hex line index before the colon. Index 0 opens a new
                    // key equal to the current key count. Later indexes go to count minus one, the
                    // message opened last. For example, "0: 43 ..." creates key 0, and the
                    // following "1: ..." and "2: ..." lines append to key 0.
                    if (Line.Contains(":"))
                    {
                        string Index = Line.Substring(0, Line.IndexOf(':'));

                        // Convert.ToUInt32 throws if the text before the colon is not hex, which
                        // aborts the whole read.
                        uint DataIndex = Convert.ToUInt32(Index, 16);
                        uint CodeIndex = (uint)DataPayload.Keys.Count;

                        //When multiline send comes in each new line increments the total
                        //subtract -1 to make sure data is in the right spot
                        if (DataIndex > 0)
                        {
                            CodeIndex--;
                        }

                        // The list is created only for a new key; continuation lines append to the
                        // existing one.
                        if (!DataPayload.Keys.Contains(CodeIndex)) DataPayload[CodeIndex] = new List<byte>();

                        // Removes the index plus the two characters ": " before splitting the rest
                        // into space-separated tokens.
                        string[] ExtractedLines = Line.Remove(0, Index.Length + ": ".Length).Split(' ');

                        foreach (string fin in ExtractedLines)
                        {
                            //Quick fun fact, if a line has 2 chars its always data! Rest is handled by the conversior fun.
                            if (fin.Length == 2)
                            {
                                // Only two-character tokens made entirely of hex digits become
                                // bytes. Longer words and other fragments are skipped.
                                if (IsValidHex(fin[0]) && IsValidHex(fin[1]))
                                {
                                    byte Data = System.Convert.ToByte(fin, 16);
                                    DataPayload[CodeIndex].Add(Data);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A line without a colon is treated as a complete message of its own.
                        string[] ExtractedLines = Line.Split(' ');
                        // The current key count becomes the new key, so each unnumbered line opens
                        // its own list.
                        uint CodeIndex = (uint)DataPayload.Keys.Count;

                        if (!DataPayload.Keys.Contains(CodeIndex)) DataPayload[CodeIndex] = new List<byte>();

                        foreach (string fin in ExtractedLines)
                        {
                            //Quick fun fact, if a line has 2 chars its always data! Rest is handled by the conversior fun.
                            if (fin.Length == 2)
                            {
                                if (IsValidHex(fin[0]) && IsValidHex(fin[1]))
                                {
                                    byte Data = System.Convert.ToByte(fin, 16);
                                    DataPayload[CodeIndex].Add(Data);
                                }
                            }
                        }
                    }
                }
            }

            // Number of leading bytes dropped from each accepted message: the echo byte, plus one
            // more on the protocols chosen above.
            int step = 1;
            if (twodigit)
            {
                step = 2;
            }

            // Each list is copied, cleared and refilled. A message whose first byte is not 0x40 +
            // Mode stays empty and yields no codes. For example, in mode 0x03 with twodigit set,
            // bytes 43 02 01 33 00 00 keep 01 33 00 00.
            foreach (uint payloadindex in DataPayload.Keys)
            {
                byte[] CodesArray = DataPayload[payloadindex].ToArray();

                DataPayload[payloadindex].Clear();

                if (CodesArray.Length > 0 && CodesArray[0] == 0x40 + Mode)
                {
                    for (int i = step; i < CodesArray.Length; i++)
                    {
                        DataPayload[payloadindex].Add(CodesArray[i]);
                    }
                }

            }

            // The cleaned dictionary, possibly holding empty lists, is decoded into the final code
            // strings.
            Codes = DecodeVehicleTroubleCodes(DataPayload);

            return Codes;
        }


        /// <summary>
        /// Decodes every list two bytes at a time; a trailing odd byte is left unused. The first
        /// byte gives the letter from its top two bits (P, C, B, U), the second character from bits
        /// 5–4 and the third from its low nibble. The second byte gives the last two hex digits.
        /// For example, 01 33 gives "P0133" and C1 23 gives "U0123".
        /// </summary>
        private List<string> DecodeVehicleTroubleCodes(Dictionary<uint, List<byte>> DataPayload)
        {
            List<string> Codes = new List<string>();

            if (DataPayload.Count > 0)
            {
                DebugLog.AddStringInternal("Decoding codes...");
                foreach (uint Payload in DataPayload.Keys)
                {
                    // Logs each key with its bytes as dash-separated hex, before any bytes are
                    // consumed.
                    DebugLog.AddStringInternal(Payload.ToString() + " " + System.BitConverter.ToString(DataPayload[Payload].ToArray()));

                    List<byte> Data = DataPayload[Payload];

                    // Consumes pairs from the front of the list stored in the dictionary, so that
                    // list is emptied in place.
                    while (Data.Count >= 2)
                    {
                        string VehicleTroubleCode = "";

                        // The mask leaves only four possible values and all four are handled, so
                        // every code gets a letter.
                        switch (Data[0] & 0b_1100_0000)
                        {
                            case 0b_0000_0000:
                                {
                                    VehicleTroubleCode += "P";
                                    break;
                                }
                            case 0b_0100_0000:
                                {
                                    VehicleTroubleCode += "C";
                                    break;
                                }
                            case 0b_1000_0000:
                                {
                                    VehicleTroubleCode += "B";
                                    break;
                                }

                            case 0b_1100_0000:
                                {
                                    VehicleTroubleCode += "U";
                                    break;
                                }
                        }
                        // Bits 5–4 give the second character, limited to 0–3.
                        switch (Data[0] & 0b_0011_0000)
                        {
                            case 0b_0000_0000:
                                {
                                    VehicleTroubleCode += "0";
                                    break;
                                }
                            case 0b_0001_0000:
                                {
                                    VehicleTroubleCode += "1";
                                    break;
                                }
                            case 0b_0010_0000:
                                {
                                    VehicleTroubleCode += "2";
                                    break;
                                }
                            case 0b_0011_0000:
                                {
                                    VehicleTroubleCode += "3";
                                    break;
                                }
                        }

                        // Low nibble of the first byte, written as an uppercase hex digit.
                        switch (Data[0] & 0b_0000_1111)
                        {
                            case 0b_0000_0000:
                                {
                                    VehicleTroubleCode += "0";
                                    break;
                                }
                            case 0b_0000_0001:
                                {
                                    VehicleTroubleCode += "1";
                                    break;
                                }
                            case 0b_0000_0010:
                                {
                                    VehicleTroubleCode += "2";
                                    break;
                                }
                            case 0b_0000_0011:
                                {
                                    VehicleTroubleCode += "3";
                                    break;
                                }
                            case 0b_0000_0100:
                                {
                                    VehicleTroubleCode += "4";
                                    break;
                                }
                            case 0b_0000_0101:
                                {
                                    VehicleTroubleCode += "5";
                                    break;
                                }
                            case 0b_0000_0110:
                                {
                                    VehicleTroubleCode += "6";
                                    break;
                                }
                            case 0b_0000_0111:
                                {
                                    VehicleTroubleCode += "7";
                                    break;
                                }
                            case 0b_0000_1000:
                                {
                                    VehicleTroubleCode += "8";
                                    break;
                                }
                            case 0b_0000_1001:
                                {
                                    VehicleTroubleCode += "9";
                                    break;
                                }
                            case 0b_0000_1010:
                                {
                                    VehicleTroubleCode += "A";
                                    break;
                                }
                            case 0b_0000_1011:
                                {
                                    VehicleTroubleCode += "B";
                                    break;
                                }
                            case 0b_0000_1100:
                                {
                                    VehicleTroubleCode += "C";
                                    break;
                                }
                            case 0b_0000_1101:
                                {
                                    VehicleTroubleCode += "D";
                                    break;
                                }
                            case 0b_0000_1110:
                                {
                                    VehicleTroubleCode += "E";
                                    break;
                                }
                            case 0b_0000_1111:
                                {
                                    VehicleTroubleCode += "F";
                                    break;
                                }
                        }

                        // High nibble of the second byte. Each nibble switch covers all sixteen
                        // values, so every code is exactly five characters long.
                        switch (Data[1] & 0b_1111_0000)
                        {
                            case 0b_0000_0000:
                                {
                                    VehicleTroubleCode += "0";
                                    break;
                                }
                            case 0b_0001_0000:
                                {
                                    VehicleTroubleCode += "1";
                                    break;
                                }
                            case 0b_0010_0000:
                                {
                                    VehicleTroubleCode += "2";
                                    break;
                                }
                            case 0b_0011_0000:
                                {
                                    VehicleTroubleCode += "3";
                                    break;
                                }
                            case 0b_0100_0000:
                                {
                                    VehicleTroubleCode += "4";
                                    break;
                                }
                            case 0b_0101_0000:
                                {
                                    VehicleTroubleCode += "5";
                                    break;
                                }
                            case 0b_0110_0000:
                                {
                                    VehicleTroubleCode += "6";
                                    break;
                                }
                            case 0b_0111_0000:
                                {
                                    VehicleTroubleCode += "7";
                                    break;
                                }
                            case 0b_1000_0000:
                                {
                                    VehicleTroubleCode += "8";
                                    break;
                                }
                            case 0b_1001_0000:
                                {
                                    VehicleTroubleCode += "9";
                                    break;
                                }
                            case 0b_1010_0000:
                                {
                                    VehicleTroubleCode += "A";
                                    break;
                                }
                            case 0b_1011_0000:
                                {
                                    VehicleTroubleCode += "B";
                                    break;
                                }
                            case 0b_1100_0000:
                                {
                                    VehicleTroubleCode += "C";
                                    break;
                                }
                            case 0b_1101_0000:
                                {
                                    VehicleTroubleCode += "D";
                                    break;
                                }
                            case 0b_1110_0000:
                                {
                                    VehicleTroubleCode += "E";
                                    break;
                                }
                            case 0b_1111_0000:
                                {
                                    VehicleTroubleCode += "F";
                                    break;
                                }
                        }

                        // Low nibble of the second byte gives the last character.
                        switch (Data[1] & 0b_0000_1111)
                        {
                            case 0b_0000_0000:
                                {
                                    VehicleTroubleCode += "0";
                                    break;
                                }
                            case 0b_0000_0001:
                                {
                                    VehicleTroubleCode += "1";
                                    break;
                                }
                            case 0b_0000_0010:
                                {
                                    VehicleTroubleCode += "2";
                                    break;
                                }
                            case 0b_0000_0011:
                                {
                                    VehicleTroubleCode += "3";
                                    break;
                                }
                            case 0b_0000_0100:
                                {
                                    VehicleTroubleCode += "4";
                                    break;
                                }
                            case 0b_0000_0101:
                                {
                                    VehicleTroubleCode += "5";
                                    break;
                                }
                            case 0b_0000_0110:
                                {
                                    VehicleTroubleCode += "6";
                                    break;
                                }
                            case 0b_0000_0111:
                                {
                                    VehicleTroubleCode += "7";
                                    break;
                                }
                            case 0b_0000_1000:
                                {
                                    VehicleTroubleCode += "8";
                                    break;
                                }
                            case 0b_0000_1001:
                                {
                                    VehicleTroubleCode += "9";
                                    break;
                                }
                            case 0b_0000_1010:
                                {
                                    VehicleTroubleCode += "A";
                                    break;
                                }
                            case 0b_0000_1011:
                                {
                                    VehicleTroubleCode += "B";
                                    break;
                                }
                            case 0b_0000_1100:
                                {
                                    VehicleTroubleCode += "C";
                                    break;
                                }
                            case 0b_0000_1101:
                                {
                                    VehicleTroubleCode += "D";
                                    break;
                                }
                            case 0b_0000_1110:
                                {
                                    VehicleTroubleCode += "E";
                                    break;
                                }
                            case 0b_0000_1111:
                                {
                                    VehicleTroubleCode += "F";
                                    break;
                                }
                        }

                        // A 00 00 pair would decode as "P0000". It is dropped instead, so zero
                        // padding in a message adds no codes.
                        if (!(Data[0] == 0x00 && Data[1] == 0x00))
                        {
                            Codes.Add(VehicleTroubleCode);
                        }
                        // The two RemoveAt(0) calls drop the pair just decoded, which moves the
                        // loop on to the next two bytes.
                        Data.RemoveAt(0);
                        Data.RemoveAt(0);

                    }

                }
            }
            else
            {
                // An empty dictionary returns the new, still empty list.
                Codes.Clear();
            }

            return Codes;
        }


        /// <summary>
        /// Accepts 0–9, A–F and a–f, the characters Convert.ToByte accepts in base 16.
        /// </summary>
        private bool IsValidHex(char c)
        {
            if ((c >= '0' && c <= '9') ||
                (c >= 'A' && c <= 'F') ||
                (c >= 'a' && c <= 'f'))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the pending label to "No pending codes" only when the response contains "NO DATA";
        /// any other response leaves the label unchanged. The update is posted, so this can be
        /// called from a background thread.
        /// </summary>
        private void DisplayPending(string Response)
        {
            if (Response.Contains("NO DATA"))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LabelCodesPending.Text = "No pending codes";
                });
            }
        }

        /// <summary>
        /// Same as DisplayPending, but sets the stored label to "No stored codes".
        /// </summary>
        private void DisplayStored(string Response)
        {
            if (Response.Contains("NO DATA"))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LabelCodesStored.Text = "No stored codes";
                });
            }
        }

        /// <summary>
        /// Same as DisplayPending, but sets the permanent label to "No permanent codes".
        /// </summary>
        private void DisplayPermanent(string Response)
        {
            if (Response.Contains("NO DATA"))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    LabelCodesPermanent.Text = "No permanent codes";
                });
            }
        }

        /// <summary>
        /// Called from the background task on three paths: a null device, a bad "0100" reply, and
        /// any caught exception. It posts one update that sets all three labels to the same error
        /// text.
        /// </summary>
        private void DisplayError()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                LabelCodesPending.Text = "Communication error";
                LabelCodesStored.Text = "Communication error";
                LabelCodesPermanent.Text = "Communication error";
            });
        }
    }
}
