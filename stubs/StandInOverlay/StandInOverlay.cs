// Stand-in for the game with its injected overlay and its launcher (PLAN D6). It is no part of RTST.
// It connects to RTST's game pipe as the overlay in the game would, prints one line for each message
// RTST sends (panels with their windows, buttons and textures, hides and resets, button presses),
// and sends the game's messages as they are typed on its console. The pipe name and the byte layout
// are the ones written at the top of FenviDex/NamedPipe.cs.
//
// Start:  mono StandInOverlay.exe [launcher settings]
// RTST starts its launcher (RecursionStage.exe or RecursionStage_x64.exe) with its launcher settings
// when that file stands beside RTST.exe; a copy of this program under that name prints them first.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace StandInOverlay
{
    public static class Program
    {
        const string PIPE_NAME = "rtstgamepipe";

        // Message types (NamedPipe.cs): from the game, and the ones RTST sends.
        const int RESET_GRAPHICS = 1, RESET_PIPE = 2, SHUTDOWN = 3, ON_ACTION = 4, UPDATE_PANEL = 5;
        const int PANEL_SHOW = 1, PANEL_RESET = 2, PANEL_HIDE = 3, BUTTON_PRESS = 4;

        static readonly string[] s_panelFlags =
        {
            "MAINTAIN_ASPECT", "TAKE_INPUT", "IS_CURSOR", "DRAG_DROP", "DRAG_DROP_VIS", "KEEP_IN_MEMORY",
            "HIDDEN", "IS_CURSOR_BG", "FULL_RESET", "DEFAULT_HIDDEN"
        };

        const string COMMANDS = "commands: reset | action <menu id> <panel id> <control name> [trigger] | "
            + "move <menu id> <panel id> <x> <y> | pipereset | shutdown | quit";

        static readonly object s_lock = new object();
        static NamedPipeClientStream s_pipe;

        public static void Main(string[] args)
        {
            if (args.Length > 0)
                Console.WriteLine("launcher settings: " + string.Join(" ", args));
            Connect();
            new Thread(ReadMessages) { IsBackground = true }.Start();
            Console.WriteLine(COMMANDS);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "reset":
                            Send(RESET_GRAPHICS, 0, 0, null, 0, 0, 0);
                            break;
                        case "action":
                            Send(ON_ACTION, short.Parse(words[1]), short.Parse(words[2]), words[3], 0, 0,
                                words.Length > 4 ? int.Parse(words[4]) : 0);
                            break;
                        case "move":
                            Send(UPDATE_PANEL, short.Parse(words[1]), short.Parse(words[2]), null,
                                float.Parse(words[3], CultureInfo.InvariantCulture),
                                float.Parse(words[4], CultureInfo.InvariantCulture), 0);
                            break;
                        case "pipereset":
                            // RTST drops this client and waits for a new one; the reader connects again.
                            Send(RESET_PIPE, 0, 0, null, 0, 0, 0);
                            break;
                        case "shutdown":
                            Send(SHUTDOWN, 0, 0, null, 0, 0, 0);
                            Console.WriteLine("game shut down");
                            return;
                        case "quit":
                            return;
                        default:
                            Console.WriteLine(COMMANDS);
                            break;
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is IndexOutOfRangeException)
                {
                    Console.WriteLine(COMMANDS);
                }
            }

            // Without a console to type on (started as the launcher) it goes on printing.
            Thread.Sleep(Timeout.Infinite);
        }

        static void Connect()
        {
            var pipe = new NamedPipeClientStream(".", PIPE_NAME, PipeDirection.InOut);
            Console.WriteLine("waiting for RTST on pipe " + PIPE_NAME);
            pipe.Connect();
            lock (s_lock)
                s_pipe = pipe;
            Console.WriteLine("connected to RTST");
        }

        /// <summary>
        /// Writes one InMessage frame: int32 type, int16 menuID, int16 panelID, string controlName,
        /// int32 flags, float x, float y, int32 instruction, int32 triggers.
        /// </summary>
        static void Send(int type, short menuID, short panelID, string controlName, float x, float y, int trigger)
        {
            var body = new MemoryStream();
            using (var writer = new BinaryWriter(body))
            {
                writer.Write((byte)'I');
                writer.Write(type);
                writer.Write(menuID);
                writer.Write(panelID);
                if (controlName == null)
                    writer.Write(-1);
                else
                {
                    byte[] name = Encoding.UTF8.GetBytes(controlName);
                    writer.Write(name.Length);
                    writer.Write(name);
                }
                writer.Write(0);
                writer.Write(x);
                writer.Write(y);
                writer.Write(0);
                writer.Write(trigger);
            }

            byte[] frame = body.ToArray();
            try
            {
                lock (s_lock)
                {
                    s_pipe.Write(BitConverter.GetBytes(frame.Length), 0, 4);
                    s_pipe.Write(frame, 0, frame.Length);
                    s_pipe.Flush();
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
            {
                Console.WriteLine("not connected to RTST: nothing sent");
            }
        }

        /// <summary>
        /// Prints each frame RTST sends. When RTST drops the pipe (pipe reset, or RTST closing it)
        /// it waits for the pipe again, as the overlay does.
        /// </summary>
        static void ReadMessages()
        {
            while (true)
            {
                try
                {
                    var reader = new BinaryReader(s_pipe);
                    while (true)
                    {
                        int length = reader.ReadInt32();
                        byte[] frame = reader.ReadBytes(length);
                        if (frame.Length < length)
                            throw new EndOfStreamException();
                        Console.WriteLine(Describe(new BinaryReader(new MemoryStream(frame))));
                    }
                }
                catch (IOException)
                {
                    Console.WriteLine("RTST closed the pipe");
                }

                lock (s_lock)
                    s_pipe.Dispose();
                Connect();
            }
        }

        static string Describe(BinaryReader reader)
        {
            byte kind = reader.ReadByte();
            int type = reader.ReadInt32();
            short menuID = reader.ReadInt16();
            short panelID = reader.ReadInt16();
            if (kind == (byte)'I')
            {
                string control = ReadString(reader);
                int flags = reader.ReadInt32();
                string what = type == BUTTON_PRESS ? "button press" : "message type " + type;
                string state = flags == 1 ? "pressed" : flags == 2 ? "unpressed" : "flags " + flags;
                return what + ": menu " + menuID + ", panel " + panelID + ", control \"" + control + "\", " + state;
            }

            int panelFlags = reader.ReadInt32();
            float x = reader.ReadSingle(), y = reader.ReadSingle(), z = reader.ReadSingle();
            float width = reader.ReadSingle(), height = reader.ReadSingle();
            reader.ReadBytes(5 * 4); // animation
            byte[] data = reader.ReadBytes(reader.ReadInt32());

            string action = type == PANEL_SHOW ? "show" : type == PANEL_RESET ? "reset" : type == PANEL_HIDE ? "hide" : "type " + type;
            if (menuID == -1 && panelID == -1)
                return "every menu: " + action;

            int windows = 0, buttons = 0;
            var textures = new List<string>();
            var records = new BinaryReader(new MemoryStream(data));
            while (records.BaseStream.Position < data.Length)
            {
                int dynamicType = records.ReadInt32();
                ReadString(records);
                if (dynamicType == 1)
                {
                    windows++;
                    records.ReadBytes(9 * 4 + 2 * 4 + 3 * 8 + 2);
                }
                else
                {
                    buttons++;
                    records.ReadBytes(4 + 2);
                }
                textures.Add(ReadTexture(records));
            }

            return "panel " + panelID + " of menu " + menuID + ": " + action
                + ", flags " + FlagNames(panelFlags)
                + ", at " + x + "," + y + "," + z + " size " + width + "x" + height
                + ", windows " + windows + ", buttons " + buttons
                + (textures.Count > 0 ? ", textures " + string.Join(" ", textures) : "");
        }

        /// <summary>
        /// "cached", or the frame sizes joined by "+" ("none" for a missing frame).
        /// </summary>
        static string ReadTexture(BinaryReader reader)
        {
            int frames = reader.ReadInt32();
            if (frames < 0)
                return "cached";
            var sizes = new List<string>();
            for (int i = 0; i < frames; i++)
            {
                int width = reader.ReadInt32(), height = reader.ReadInt32();
                reader.ReadBytes(width * height * 4);
                sizes.Add(width == 0 && height == 0 ? "none" : width + "x" + height);
            }
            return frames == 0 ? "empty" : string.Join("+", sizes);
        }

        static string FlagNames(int flags)
        {
            var names = new List<string>();
            for (int bit = 0; bit < s_panelFlags.Length; bit++)
            {
                if ((flags & (1 << bit)) != 0)
                    names.Add(s_panelFlags[bit]);
            }
            return names.Count == 0 ? "none" : string.Join("|", names);
        }

        static string ReadString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : Encoding.UTF8.GetString(reader.ReadBytes(length));
        }
    }
}
