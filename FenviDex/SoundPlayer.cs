using NAudio.Wave;
using NVorbis.NAudioSupport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenviDex
{
    /// <summary>
    /// Plays Ogg Vorbis data through either WaveOut or DirectSound. The playback objects are
    /// static, so all instances share one current sound, and starting a sound cuts off the previous
    /// one.
    /// </summary>
    public class SoundPlayer
    {
        static WaveChannel32 m_waveStream;
        static WaveOutEvent m_waveOutEvent;
        static DirectSoundOut m_directSound;
        static VorbisWaveReader m_reader;
        static System.IO.Stream m_dataStream;

        bool m_soundPlaying;
        float m_volume;
        float m_pan;

        /// <summary>
        /// WaveOut outputs that are playing and not yet stopped. The WaveOut stop handler
        /// acts only for an output still in this list, so a stop event from an output already torn
        /// down does not stop a newer sound.
        /// </summary>
        static readonly List<WaveOutEvent> m_playingWaveOuts = new List<WaveOutEvent>();
        static readonly object m_mutex = new object();


        public SoundPlayer()
        {
        }

        //This function returns a list of strings where each string is the name of a sound device found.
        public List<String> ListSoundDevices(SoundType type)
        {
            var devices = new List<String>();

            // On failure the exception is reported and the names gathered so far are returned,
            // which may be an empty list.
            try
            {
                switch (type)
                {
                    case SoundType.WaveOut:
                        for (int i = 0; i < WaveOut.DeviceCount; i++)
                        {
                            devices.Add(WaveOut.GetCapabilities(i).ProductName);
                        }
                        break;
                    case SoundType.DirectSound:
                        for (int i = 0; i < DirectSoundOut.Devices.Count(); i++)
                        {
                            var device = DirectSoundOut.Devices.ElementAt(i);
                            devices.Add(device.Description);
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorHandling.HandleException(e);
            }

            return devices;
        }

        /*
            This function validates if a stored WaveOutSoundDevice value is representing
            a valid sound device that is both attached and is valid.
        */
        public int ValidateWaveOutSoundDeviceNumber(int number)
        {
            // Out-of-range values become -1, which NAudio treats as the default WaveOut device.
            if (number >= 0 && number < WaveOut.DeviceCount)
                return number;
            else
                return -1;
        }

        /*
         This function validates if a stored directSoundDevice Guid is representing
         a valid sound device that is both attached and is valid.

        */
        public Guid ValidateDirectSoundGuid(Guid selectedGuid)
        {
            // A stored device that is no longer listed falls back to the first listed device, or
            // to Guid.Empty when no devices are listed.
            for (int i = 0; i < DirectSoundOut.Devices.Count(); i++)
            {
                var device = DirectSoundOut.Devices.ElementAt(i);
                if (Equals(device.Guid, selectedGuid))
                    return device.Guid;
            }
            return GetDirectSoundGuidFromIndex(0);
        }

        /*
            This function gets a guid from an index into the direct sound device list.
            It is typically performed by a UI element to get the guid from the
            index position selected.

        */
        public Guid GetDirectSoundGuidFromIndex(int index)
        {
            if (index >= 0 && index < DirectSoundOut.Devices.Count())
                return DirectSoundOut.Devices.ElementAt(index).Guid;
            return Guid.Empty;
        }

        /*
            This function gets an index into the sound device list.  It is typically
            performed by a UI element to convert a Guid into an index position for
            the guid in the devices list.
        */
        public int GetDirectSoundIndexFromGuid(Guid guid)
        {
            // An unknown guid maps to index 0, so a selection list falls back to its first entry.
            for (int i = 0; i < DirectSoundOut.Devices.Count(); i++)
            {
                if (Equals(DirectSoundOut.Devices.ElementAt(i).Guid, guid))
                    return i;
            }
            return 0;
        }

        public void PlayCustomSound(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                PlaySound(System.IO.File.ReadAllBytes(filePath));
            }
        }

        public void PlaySound(byte[] byteArray)
        {
            try
            {
                lock (m_mutex)
                {
                    // Null data or disabled sounds are ignored without error.
                    if (!GlobalVariables.playSounds || byteArray == null)
                        return;

                    // Disposes the previous output and streams before building new ones. The
                    // monitor lock is re-entrant, so calling StopSound inside this lock does not
                    // block.
                    StopSound();

                    m_soundPlaying = true;

                    switch (GlobalVariables.soundType)
                    {
                        case SoundType.WaveOut:
                            PlayWaveOutSound(byteArray);
                            break;
                        case SoundType.DirectSound:
                            PlayDirectSound(byteArray);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                try
                {
                    // The first failure under WaveOut permanently switches the global sound type
                    // to DirectSound and retries once. The error flag is set before the retry, so
                    // a second failure is reported instead of retried again. Failures under
                    // DirectSound are always reported, and so is data that could not be read as
                    // Ogg Vorbis (no reader was made): that is no fault of the output.
                    if (GlobalVariables.hasHadSoundError || GlobalVariables.soundType == SoundType.DirectSound || m_reader == null)
                    {
                        HandleSoundError(e);
                    }
                    else
                    {
                        GlobalVariables.hasHadSoundError = true;
                        GlobalVariables.soundType = SoundType.DirectSound;
                        PlaySound(byteArray);
                    }
                }
                catch (Exception)
                {
                    // If the fallback attempt itself throws, the original exception is the one
                    // reported.
                    HandleSoundError(e);
                }
            }
        }

        void HandleSoundError(Exception e)
        {
            ErrorHandling.HandleException(e, "This is a sound related error. Please make sure your sound drivers are up to date. You may want to go under options and change the audio device being used. See our forums for more troubleshooting.\n");
        }

        void PlayDirectSound(byte[] byteArray)
        {
            m_dataStream = new System.IO.MemoryStream(byteArray);
            m_reader = new VorbisWaveReader(m_dataStream);
            // Volume and pan are read when the sound starts, so ChangeVolume affects only the next
            // sound.
            m_waveStream = new WaveChannel32(m_reader, m_volume, m_pan);
            // Without this, WaveChannel32 keeps producing silence after the data ends, so
            // PlaybackStopped would never fire and nothing would be released.
            m_waveStream.PadWithZeroes = false;
            // Device guid is validated at play time, and the second argument is a latency of 100
            // ms.
            m_directSound = new DirectSoundOut(ValidateDirectSoundGuid(GlobalVariables.directSoundDeviceGuid), 100);
            m_directSound.PlaybackStopped += DirectSoundStopHandler;
            m_directSound.Init(m_waveStream);
            m_directSound.Play();
        }

        void PlayWaveOutSound(byte[] byteArray)
        {
            m_dataStream = new System.IO.MemoryStream(byteArray);
            m_reader = new VorbisWaveReader(m_dataStream);
            m_waveStream = new WaveChannel32(m_reader, m_volume, m_pan);
            m_waveStream.PadWithZeroes = false;
           
            m_waveOutEvent = new WaveOutEvent();
            m_waveOutEvent.DeviceNumber = ValidateWaveOutSoundDeviceNumber(GlobalVariables.waveOutSoundDevice);
            m_waveOutEvent.PlaybackStopped += WaveOutSoundStopHandler;
            m_waveOutEvent.Init(m_waveStream);
            // The output is recorded before Play, so the stop handler can recognise this output even
            // if playback ends at once.
            m_playingWaveOuts.Add(m_waveOutEvent);
            m_waveOutEvent.Play();
        }

        void WaveOutSoundStopHandler(object sender, EventArgs e)
        {
            try
            {
                if (m_playingWaveOuts.Contains((WaveOutEvent)sender))
                {
                    StopSound();
                }
            }
            catch (Exception exc)
            {
                ErrorHandling.HandleException(exc);
            }
        }

        void DirectSoundStopHandler(object sender, EventArgs e)
        {
            try
            {
                StopSound();
            }
            catch (Exception exc)
            {
                ErrorHandling.HandleException(exc);
            }
        }

        public void StopSound()
        {
            lock (m_mutex)
            {
                if (m_waveOutEvent != null)
                {
                    m_waveOutEvent.PlaybackStopped -= WaveOutSoundStopHandler;
                    // The handler is unhooked and the output removed before disposal, so this
                    // output's own stop event cannot reach StopSound again.
                    m_playingWaveOuts.Remove(m_waveOutEvent);
                    m_waveOutEvent.Dispose();
                    m_waveOutEvent = null;
                }
                if (m_directSound != null)
                {
                    m_directSound.PlaybackStopped -= DirectSoundStopHandler;
                    m_directSound.Dispose();
                    m_directSound = null;
                }
                if (m_dataStream != null)
                {
                    m_dataStream.Dispose();
                    m_dataStream = null;
                }
                if (m_reader != null)
                {
                    m_reader.Dispose();
                    m_reader = null;
                }
                if (m_waveStream != null)
                {
                    m_waveStream.Dispose();
                    m_waveStream = null;
                }
                m_soundPlaying = false;
            }
        }

        public bool IsSoundPlaying()
        {
            return m_soundPlaying;
        }

        public void ChangeVolume(int level)
        {
            // Maps a 0–10 level to WaveChannel32 volume; for example, 7 gives 0.7 and 10 gives
            // 1.0.
            m_volume = level / 10.0f;
        }

        public void PlayOnline()
        {
            // Embedded resource bytes, which must be Ogg Vorbis data like any other sound passed
            // to PlaySound.
            PlaySound(FenviDex.Properties.Resources.ui_online);
        }

        public void PlayOffline()
        {
            PlaySound(FenviDex.Properties.Resources.ui_offline);
        }
    }
}
