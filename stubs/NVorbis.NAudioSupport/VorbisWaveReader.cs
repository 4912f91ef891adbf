// Stand-in for NVorbis.NAudioSupport's VorbisWaveReader (PLAN D5): an NAudio WaveStream that
// decodes Ogg Vorbis data with NVorbis 0.10.5's VorbisReader. SoundPlayer hands it a MemoryStream
// of a whole Ogg file and plays it through WaveChannel32.

using System;
using System.IO;
using NAudio.Wave;

namespace NVorbis.NAudioSupport
{
    /// <summary>
    /// Decodes an Ogg Vorbis stream into 32-bit IEEE float samples, interleaved by channel.
    /// Length and Position are in bytes of that output.
    /// </summary>
    public class VorbisWaveReader : WaveStream
    {
        readonly VorbisReader m_reader;
        readonly WaveFormat m_waveFormat;
        float[] m_floatBuffer;

        /// <summary>
        /// Reads the Vorbis headers from the stream; data that is not Ogg Vorbis throws here. The
        /// stream stays open when this reader is disposed: its owner closes it.
        /// </summary>
        public VorbisWaveReader(Stream sourceStream)
        {
            m_reader = new VorbisReader(sourceStream, false);
            m_waveFormat = WaveFormat.CreateIeeeFloatWaveFormat(m_reader.SampleRate, m_reader.Channels);
        }

        public override WaveFormat WaveFormat
        {
            get { return m_waveFormat; }
        }

        /// <summary>Bytes of decoded output: samples per channel times the block size.</summary>
        public override long Length
        {
            get { return m_reader.TotalSamples * m_waveFormat.BlockAlign; }
        }

        public override long Position
        {
            get { return m_reader.SamplePosition * m_waveFormat.BlockAlign; }
            set { m_reader.SamplePosition = value / m_waveFormat.BlockAlign; }
        }

        /// <summary>
        /// Decodes up to count bytes (whole sample frames) into buffer; returns 0 at the end.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int floatCount = count / m_waveFormat.BlockAlign * m_reader.Channels;
            if (m_floatBuffer == null || m_floatBuffer.Length < floatCount)
                m_floatBuffer = new float[floatCount];
            int floatsRead = m_reader.ReadSamples(m_floatBuffer, 0, floatCount);
            Buffer.BlockCopy(m_floatBuffer, 0, buffer, offset, floatsRead * sizeof(float));
            return floatsRead * sizeof(float);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_reader.Dispose();
            base.Dispose(disposing);
        }
    }
}
