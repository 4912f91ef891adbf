using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FenviDex.Properties;
using Xunit;

namespace FenviDex.Tests
{
    /// <summary>
    /// Sounds play through NAudio's WaveOut on the native stand-in, which finishes each buffer
    /// after its play time without audible output.
    /// </summary>
    [Collection("RTST")]
    public class SoundTests : IDisposable
    {
        private static readonly string Tone = Path.Combine(StandInServerFixture.RepositoryFolder, "tests", "data", "sound", "tone.ogg");

        private readonly StandInServerFixture m_server;

        public SoundTests(StandInServerFixture server)
        {
            m_server = server;
            GlobalVariables.playSounds = true;
            GlobalVariables.soundType = SoundType.WaveOut;
            GlobalVariables.hasHadSoundError = false;
        }

        public void Dispose()
        {
            TestCore.CleanUp();
        }

        /// <summary>
        /// The sign-in and sign-out UI sounds and a custom Ogg file (as a component option's play
        /// button plays it) each play to their end, with no error and the error flag off.
        /// </summary>
        [Fact]
        public void UiSoundsAndACustomOggPlayToTheEnd()
        {
            SoundPlayer player = TestCore.Started().GetSoundPlayer();
            string reports = m_server.Output.ToString();
            var played = new List<long>();

            Task.Run(() =>
            {
                foreach (Action play in new Action[] { player.PlayOnline, player.PlayOffline, () => player.PlayCustomSound(Tone) })
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    play();
                    Assert.True(player.IsSoundPlaying());
                    Assert.True(SpinWait.SpinUntil(() => !player.IsSoundPlaying(), 5000));
                    played.Add(watch.ElapsedMilliseconds);
                }
            }).Wait();

            Assert.InRange(played[2], 250, 5000);
            Assert.False(GlobalVariables.hasHadSoundError);
            Assert.Equal(SoundType.WaveOut, GlobalVariables.soundType);
            Assert.Equal(reports, m_server.Output.ToString());
        }

        /// <summary>
        /// A file that is not Ogg Vorbis is reported as a sound error; it is no fault of the output,
        /// so WaveOut stays selected and the error flag off.
        /// </summary>
        [Fact]
        public void ASoundThatIsNotOggIsReportedAndTheOutputStays()
        {
            SoundPlayer player = TestCore.Started().GetSoundPlayer();
            var captions = new List<string>();

            Ui.Run(() =>
            {
                Ui.Steps(() => Ui.AnswerMessageBox("OK", captions));
                player.PlayCustomSound(Path.Combine(StandInServerFixture.RepositoryFolder, "README.md"));
            });

            Assert.Equal(new[] { "FenviDex" }, captions);
            Assert.False(GlobalVariables.hasHadSoundError);
            Assert.Equal(SoundType.WaveOut, GlobalVariables.soundType);
            Assert.True(SpinWait.SpinUntil(() => m_server.Output.ToString().Contains("This is a sound related error."), 5000));
        }

        /// <summary>
        /// The saved WaveOut device is checked against the WaveOut devices at start, also while
        /// DirectSound is the selected output (which this machine cannot list).
        /// </summary>
        [Fact]
        public void TheSavedWaveOutDeviceIsKeptWhateverTheOutput()
        {
            Core core = TestCore.Started();
            int type = Settings.Default.SoundType, device = Settings.Default.SoundDevice;
            var captions = new List<string>();
            try
            {
                Settings.Default.SoundType = (int)SoundType.DirectSound;
                Settings.Default.SoundDevice = 0;
                Ui.Run(() =>
                {
                    Ui.Steps(() => Ui.AnswerMessageBox("OK", captions));
                    core.LoadConfig();
                });

                Assert.Equal(0, GlobalVariables.waveOutSoundDevice);
                Assert.Empty(captions);
            }
            finally
            {
                Settings.Default.SoundType = type;
                Settings.Default.SoundDevice = device;
                core.LoadConfig();
            }
        }
    }
}
