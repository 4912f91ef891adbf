/*
 * The program's end of the game pipe. The overlay injected into the game connects to it
 * as the client; the program is the server.
 *
 * Pipe name: "rtstgamepipe" (PIPE_NAME), byte stream, one client at a time. It is a
 * System.IO.Pipes named pipe on both systems: on Windows \\.\pipe\rtstgamepipe; Mono 6.8 on Linux
 * maps the same classes to the Unix domain socket /tmp/CoreFxPipe_rtstgamepipe.
 *
 * Byte layout, little-endian. int16/int32 are signed, float is 4-byte IEEE, a string is an int32
 * byte count (-1 for null) followed by that many UTF-8 bytes.
 *
 * Frame: int32 length of what follows, byte kind ('I' = InMessage, 'P' = PanelMessage), body.
 *   The game sends InMessage frames only; the program sends PanelMessage and InMessage frames.
 *
 * InMessage body: int32 type, int16 menuID, int16 panelID, string controlName, int32 flags,
 *   float x, float y, action (int32 instruction, int32 triggers).
 *   From the game, type is a MessageInType: 1 ResetGraphics, 2 ResetPipe, 3 Shutdown,
 *   4 OnAction (menuID, panelID, controlName, action; one trigger per message), 5 UpdatePanel
 *   (menuID, panelID, x, y). To the game, type is an OutMessageType: 4 BUTTON_PRESS (menuID,
 *   panelID, controlName, flags 1 pressed / 2 unpressed).
 *
 * PanelMessage body: int32 type (1 show or update, 2 PANEL_RESET, 3 PANEL_HIDE), int16 menuID,
 *   int16 panelID, int32 flags (PanelFlags: 1 MAINTAIN_ASPECT, 2 TAKE_INPUT, 4 IS_CURSOR,
 *   8 DRAG_DROP, 16 DRAG_DROP_VIS, 32 KEEP_IN_MEMORY, 64 HIDDEN, 128 IS_CURSOR_BG, 256 FULL_RESET,
 *   512 DEFAULT_HIDDEN), float x, y, z, width, height, animation (float fadeInTimeMS,
 *   fadeOutTimeMS, maxTimeMS, zoomFactor, zoomTimeMS), int32 byte count of data, data.
 *   PANEL_RESET with menuID -1 and panelID -1 drops every panel of every menu.
 *   data: the panel's windows in order, each a window record, a button record right after the
 *   window of a button; the records run to the end of data.
 *
 * Window record: int32 dynamicType (1), string name, float xP, yP, widthP, heightP, bWidthP,
 *   bHeightP (fractions of the panel), float xRotation, yRotation, zRotation (degrees),
 *   int32 alphaValue, int32 highlightedAlpha, 3 actions (int32 instruction, int32 triggers; zeros
 *   for an empty slot), int16 extraData (3: a button record follows), texture.
 * Button record: int32 dynamicType (3), string name, int32 pressedAlpha, int16 extraData
 *   (0 click, 1 toggle), texture (the pressed picture).
 * Texture: int32 frame count, or -1 to keep the texture the overlay has cached for this window;
 *   then for each frame int32 width, int32 height (0 and 0 for a missing frame) and
 *   width * height * 4 bytes, rows from the top, each pixel B, G, R, A.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Text;

namespace FenviDex
{
    /// <summary>
    /// The pipe server the game's overlay connects to. Sending may happen from any thread;
    /// receiving happens on the UI thread (Core.HandleClientMessages).
    /// </summary>
    public class NamedPipe
    {
        public const string PIPE_NAME = "rtstgamepipe";
        private const byte IN_MESSAGE = (byte)'I';
        private const byte PANEL_MESSAGE = (byte)'P';

        private readonly object m_writeLock = new object();
        private NamedPipeServerStream m_pipe;
        private volatile bool m_connected;
        private IAsyncResult m_read;
        private readonly byte[] m_readBuffer = new byte[65536];
        private readonly MemoryStream m_received = new MemoryStream();
        private readonly Queue<InMessage> m_messages = new Queue<InMessage>();

        /// <summary>
        /// Opens the pipe and returns at once; the overlay's connection is accepted on a pool thread.
        /// </summary>
        public void Start()
        {
            m_pipe = new NamedPipeServerStream(PIPE_NAME, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            m_pipe.BeginWaitForConnection(OnConnected, m_pipe);
        }

        private void OnConnected(IAsyncResult result)
        {
            var pipe = (NamedPipeServerStream)result.AsyncState;
            try
            {
                pipe.EndWaitForConnection(result);
            }
            catch (Exception)
            {
                // The pipe was closed before any overlay came.
                return;
            }

            lock (m_writeLock)
            {
                // A client that came just as the pipe was closed belongs to no pipe any more.
                if (pipe != m_pipe)
                    return;
                m_connected = true;
            }
            GlobalLog.Log("Game overlay connected.");
            // A client coming back after ResetPipe continues the game session that is running.
            if (!GlobalVariables.gameConnected)
                RecursionMain.GetCore().OnGameStart();
        }

        /// <summary>
        /// Drops the client, if any, and closes the pipe.
        /// </summary>
        public void Close()
        {
            lock (m_writeLock)
            {
                m_connected = false;
                m_read = null;
                m_received.SetLength(0);
                if (m_pipe != null)
                    m_pipe.Dispose();
                m_pipe = null;
            }
        }

        /// <summary>
        /// Drops the client and waits for the next one.
        /// </summary>
        public void Restart()
        {
            Close();
            Start();
        }

        /// <summary>
        /// Queues the messages that have arrived whole; never waits for more.
        /// </summary>
        public void ReceiveGameMessages()
        {
            while (m_connected)
            {
                int count;
                try
                {
                    if (m_read == null)
                        m_read = m_pipe.BeginRead(m_readBuffer, 0, m_readBuffer.Length, null, null);
                    if (!m_read.IsCompleted)
                        return;
                    count = m_pipe.EndRead(m_read);
                }
                catch (IOException)
                {
                    count = 0;
                }

                m_read = null;
                if (count == 0)
                {
                    // The overlay went away without saying so: the game has ended all the same.
                    m_connected = false;
                    m_messages.Enqueue(new InMessage() { type = (int)MessageInType.Shutdown });
                    return;
                }

                m_received.Write(m_readBuffer, 0, count);
                QueueWholeFrames();
            }
        }

        private void QueueWholeFrames()
        {
            byte[] bytes = m_received.ToArray();
            int used = 0;
            while (bytes.Length - used >= 4)
            {
                int length = BitConverter.ToInt32(bytes, used);
                if (bytes.Length - used - 4 < length)
                    break;
                using (var reader = new BinaryReader(new MemoryStream(bytes, used + 4, length)))
                {
                    if (reader.ReadByte() == IN_MESSAGE)
                    {
                        InMessage message = ReadInMessage(reader);
                        m_messages.Enqueue(message);
                        // Both end this client: the program restarts the pipe when it runs them.
                        if (message.type == (int)MessageInType.Shutdown || message.type == (int)MessageInType.ResetPipe)
                            m_connected = false;
                    }
                }
                used += 4 + length;
            }

            m_received.SetLength(0);
            m_received.Write(bytes, used, bytes.Length - used);
        }

        public bool HasNewMessages()
        {
            return m_messages.Count > 0;
        }

        public bool GetFirstMessage(ref InMessage message)
        {
            if (m_messages.Count == 0)
                return false;
            message = m_messages.Dequeue();
            return true;
        }

        /// <summary>
        /// Sends a control message to the overlay; flush pushes it out before returning.
        /// </summary>
        public void SendMessage(InMessage message, bool flush)
        {
            WriteFrame(IN_MESSAGE, writer => WriteInMessage(writer, message), flush);
        }

        /// <summary>
        /// Sends one panel; false when no overlay is connected or the write fails.
        /// </summary>
        public bool SendPanelMessage(PanelMessage message)
        {
            return WriteFrame(PANEL_MESSAGE, writer => WritePanelMessage(writer, message), true);
        }

        private bool WriteFrame(byte kind, Action<BinaryWriter> writeBody, bool flush)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(0);
                writer.Write(kind);
                writeBody(writer);
                writer.Seek(0, SeekOrigin.Begin);
                writer.Write((int)stream.Length - 4);
            }

            byte[] frame = stream.ToArray();
            lock (m_writeLock)
            {
                if (!m_connected)
                    return false;
                try
                {
                    m_pipe.Write(frame, 0, frame.Length);
                    if (flush)
                        m_pipe.Flush();
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        public static void InitializePanelMessage(ref PanelMessage message)
        {
            message = new PanelMessage() { type = 1, data = new byte[0] };
        }

        /// <summary>
        /// Writes the texture of a window or button message: one texture per frame, or the mark
        /// that keeps the texture the overlay already holds when reuse is set.
        /// </summary>
        public static void SetMessageTexture(ref byte[] texture, bool reuse, Bitmap[] frames)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                if (reuse)
                {
                    writer.Write(-1);
                }
                else
                {
                    writer.Write(frames.Length);
                    foreach (Bitmap frame in frames)
                        WriteTextureFrame(writer, frame);
                }
            }

            texture = stream.ToArray();
        }

        private static void WriteTextureFrame(BinaryWriter writer, Bitmap frame)
        {
            if (frame == null)
            {
                writer.Write(0);
                writer.Write(0);
                return;
            }

            writer.Write(frame.Width);
            writer.Write(frame.Height);
            BitmapData bits = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[frame.Width * 4];
            for (int y = 0; y < frame.Height; y++)
            {
                Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
                writer.Write(row);
            }
            frame.UnlockBits(bits);
        }

        /// <summary>
        /// The data of a panel message: the window and button messages in the order given.
        /// </summary>
        public static byte[] CreateDynamicData(List<object> messages)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                foreach (object message in messages)
                {
                    if (message is WindowMessage)
                        WriteWindowMessage(writer, (WindowMessage)message);
                    else if (message is ButtonMessage)
                        WriteButtonMessage(writer, (ButtonMessage)message);
                }
            }

            return stream.ToArray();
        }

        private static void WriteWindowMessage(BinaryWriter writer, WindowMessage message)
        {
            writer.Write(message.dynamicType);
            WriteString(writer, message.name);
            writer.Write(message.xP);
            writer.Write(message.yP);
            writer.Write(message.widthP);
            writer.Write(message.heightP);
            writer.Write(message.bWidthP);
            writer.Write(message.bHeightP);
            writer.Write(message.xRotation);
            writer.Write(message.yRotation);
            writer.Write(message.zRotation);
            writer.Write(message.alphaValue);
            writer.Write(message.highlightedAlpha);
            for (int i = 0; i < 3; i++)
                WriteAction(writer, message.actions != null && i < message.actions.Length ? message.actions[i] : default(PanelActionsMessage));
            writer.Write(message.extraData);
            writer.Write(message.texture ?? BitConverter.GetBytes(0));
        }

        private static void WriteButtonMessage(BinaryWriter writer, ButtonMessage message)
        {
            writer.Write(message.dynamicType);
            WriteString(writer, message.name);
            writer.Write(message.pressedAlpha);
            writer.Write(message.extraData);
            writer.Write(message.texture ?? BitConverter.GetBytes(0));
        }

        private static void WritePanelMessage(BinaryWriter writer, PanelMessage message)
        {
            writer.Write(message.type);
            writer.Write(message.menuID);
            writer.Write(message.panelID);
            writer.Write((int)message.flags);
            writer.Write(message.x);
            writer.Write(message.y);
            writer.Write(message.z);
            writer.Write(message.width);
            writer.Write(message.height);
            writer.Write(message.animation.fadeInTimeMS);
            writer.Write(message.animation.fadeOutTimeMS);
            writer.Write(message.animation.maxTimeMS);
            writer.Write(message.animation.zoomFactor);
            writer.Write(message.animation.zoomTimeMS);
            byte[] data = message.data ?? new byte[0];
            writer.Write(data.Length);
            writer.Write(data);
        }

        private static void WriteInMessage(BinaryWriter writer, InMessage message)
        {
            writer.Write(message.type);
            writer.Write(message.menuID);
            writer.Write(message.panelID);
            WriteString(writer, message.controlName);
            writer.Write((int)message.flags);
            writer.Write(message.x);
            writer.Write(message.y);
            WriteAction(writer, message.actionPerformed);
        }

        private static InMessage ReadInMessage(BinaryReader reader)
        {
            return new InMessage()
            {
                type = reader.ReadInt32(),
                menuID = reader.ReadInt16(),
                panelID = reader.ReadInt16(),
                controlName = ReadString(reader),
                flags = (InMessageFlags)reader.ReadInt32(),
                x = reader.ReadSingle(),
                y = reader.ReadSingle(),
                actionPerformed = new PanelActionsMessage()
                {
                    instruction = (PanelInstructions)reader.ReadInt32(),
                    triggers = (PanelTriggers)reader.ReadInt32()
                }
            };
        }

        private static void WriteAction(BinaryWriter writer, PanelActionsMessage action)
        {
            writer.Write((int)action.instruction);
            writer.Write((int)action.triggers);
        }

        private static void WriteString(BinaryWriter writer, string text)
        {
            if (text == null)
            {
                writer.Write(-1);
                return;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(text);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

        private static string ReadString(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : Encoding.UTF8.GetString(reader.ReadBytes(length));
        }
    }
}
