using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DORLAVIO.Ctrls;

namespace TunesGo.ToolBox.RingtoneMaker
{
    /// <summary>
    /// Draws the waveform of an audio file with the part chosen for the ringtone (StartTime to
    /// EndTime) and the play position. A click moves the play position; dragging an edge of the
    /// chosen part moves that edge. The file is decoded apart from the window (WaveformHelper).
    /// </summary>
    public class WaveformControl : GControl
    {
        /// <summary>The longest ringtone a phone plays; a new file starts with its first part this long.</summary>
        private const double MaxRingtoneSeconds = 40;

        private float[] peaks = new float[0];
        private int loadVersion;
        private double startTime;
        private double endTime;
        private double playingTime = double.NaN;
        private int dragEdge;

        public WaveformControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public delegate void LoadWaveformCompletedEventHandler(object sender, LoadWaveformCompletedEventArgs e);

        public enum LoadWaveformResult
        {
            Success,
            Failed,
            Cancel,
        }

        public class LoadWaveformCompletedEventArgs : EventArgs
        {
            public LoadWaveformCompletedEventArgs(LoadWaveformResult result)
            {
                Result = result;
            }

            public LoadWaveformResult Result { get; private set; }
        }

        /// <summary>The decoding of the audio library, handed on to ffmpeg.</summary>
        public static class WaveformHelper
        {
            /// <summary>Sets up the audio library once for the process; ffmpeg needs nothing set up.</summary>
            public static void InitBass()
            {
            }

            /// <summary>Releases the audio library at the program's end.</summary>
            public static void DisposeBass()
            {
            }

            /// <summary>The loudest sample of each of count equal parts of the file (0 to 1); null when it cannot be decoded.</summary>
            public static float[] GetPeaks(string file, int count)
            {
                ProcessStartInfo info = new ProcessStartInfo("ffmpeg", "-v error -i \"" + file + "\" -ac 1 -ar 8000 -f s16le -");
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                byte[] pcm;
                using (Process process = Process.Start(info))
                using (MemoryStream buffer = new MemoryStream())
                {
                    process.ErrorDataReceived += (s, e) => { };
                    process.BeginErrorReadLine();
                    process.StandardOutput.BaseStream.CopyTo(buffer);
                    process.WaitForExit();
                    if (process.ExitCode != 0 || buffer.Length < 2)
                        return null;
                    pcm = buffer.ToArray();
                }
                int samples = pcm.Length / 2;
                float[] result = new float[count];
                for (int i = 0; i < samples; i++)
                {
                    int part = (int)((long)i * count / samples);
                    float value = Math.Abs(BitConverter.ToInt16(pcm, i * 2) / 32768f);
                    if (value > result[part])
                        result[part] = value;
                }
                return result;
            }
        }

        public event LoadWaveformCompletedEventHandler Completed;

        /// <summary>The play position was moved with the mouse.</summary>
        public event EventHandler PlayViewPositionChanged;

        /// <summary>An edge of the chosen part moved.</summary>
        public event EventHandler CutViewPositionChanged;

        /// <summary>A drag of an edge ended.</summary>
        public event EventHandler CutViewMoved;

        public int BottomTextHeight { get; set; }
        public int CPViewTopWidth { get; set; }
        public Color CutViewColor { get; set; }
        public float CutViewExtraHeight { get; set; }
        public int CutViewTopAngle { get; set; }
        public float CutViewTopHeight { get; set; }
        public Color NormalBackColor { get; set; }
        public Color NormalWFColor { get; set; }
        public Color PlayViewColor { get; set; }
        public float PlayViewExtraHeight { get; set; }
        public Color PlayViewNormalColor { get; set; }
        public Color SelectedBackColor { get; set; }
        public Color SelectedWFColor { get; set; }
        public Color TextColor { get; set; }
        public Font TextFont { get; set; }
        public int TextSpace { get; set; }
        public int WaveAndTextSpace { get; set; }
        public Color WaveformFrameColor { get; set; }
        public int WaveformHeight { get; set; }

        /// <summary>The length of the file in seconds.</summary>
        public double AudioDuration { get; private set; }

        public bool IsPlaying { get; set; }

        public double StartTime
        {
            get { return startTime; }
            set { startTime = value; Invalidate(); }
        }

        public double EndTime
        {
            get { return endTime; }
            set { endTime = value; Invalidate(); }
        }

        public double PlayingTime
        {
            get { return playingTime; }
            set { playingTime = value; Invalidate(); }
        }

        public double RingtoneDuration
        {
            get { return Math.Max(0, endTime - startTime); }
        }

        /// <summary>Decodes the file apart from the window and raises Completed; an empty path clears the waveform.</summary>
        public void StartLoad(string filePath, double duration)
        {
            int version = Interlocked.Increment(ref loadVersion);
            peaks = new float[0];
            AudioDuration = duration;
            startTime = 0;
            endTime = Math.Min(duration, MaxRingtoneSeconds);
            playingTime = double.NaN;
            Invalidate();
            if (string.IsNullOrEmpty(filePath))
                return;
            int count = Math.Max(100, Width);
            ThreadPool.QueueUserWorkItem(delegate
            {
                float[] result = null;
                try
                {
                    result = WaveformHelper.GetPeaks(filePath, count);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("WaveformControl: " + ex.Message);
                }
                SafeBeginInvoke(new MethodInvoker(delegate
                {
                    // A load cancelled or followed by another reports nothing.
                    if (version != loadVersion)
                        return;
                    peaks = result ?? new float[0];
                    Invalidate();
                    LoadWaveformCompletedEventHandler handler = Completed;
                    if (handler != null)
                        handler(this, new LoadWaveformCompletedEventArgs(result != null ? LoadWaveformResult.Success : LoadWaveformResult.Failed));
                }));
            });
        }

        public void CancelLoad()
        {
            Interlocked.Increment(ref loadVersion);
        }

        /// <summary>Moves the start (or the end) of the chosen part to the play position.</summary>
        public void SetRingtone(bool isStart)
        {
            if (!double.IsNaN(playingTime))
                MoveEdge(playingTime, isStart);
        }

        /// <summary>Moves the start (or the end) to the time, by the seconds buttons.</summary>
        public void SetRingtonePlanB(double time, bool isStart)
        {
            MoveEdge(time, isStart);
            OnCutViewPositionChanged();
        }

        /// <summary>Moves the start (or the end) to the time, by the minutes buttons.</summary>
        public void SetRingtonePlanC(double time, bool isStart)
        {
            MoveEdge(time, isStart);
            OnCutViewPositionChanged();
        }

        /// <summary>Keeps the edge within the file and the start before the end.</summary>
        private void MoveEdge(double time, bool isStart)
        {
            time = Math.Max(0, Math.Min(AudioDuration, time));
            if (isStart)
                StartTime = Math.Min(time, endTime);
            else
                EndTime = Math.Max(time, startTime);
        }

        private void OnCutViewPositionChanged()
        {
            EventHandler handler = CutViewPositionChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private int TimeToX(double time)
        {
            return AudioDuration > 0 ? (int)(time / AudioDuration * (Width - 1)) : 0;
        }

        private double XToTime(int x)
        {
            return Width > 1 ? Math.Max(0, Math.Min(AudioDuration, x * AudioDuration / (Width - 1))) : 0;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (AudioDuration <= 0 || e.Button != MouseButtons.Left)
                return;
            dragEdge = Math.Abs(e.X - TimeToX(startTime)) <= 4 ? 1 : Math.Abs(e.X - TimeToX(endTime)) <= 4 ? 2 : 0;
            if (dragEdge == 0)
            {
                PlayingTime = XToTime(e.X);
                EventHandler handler = PlayViewPositionChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cursor = dragEdge != 0 || (AudioDuration > 0 && (Math.Abs(e.X - TimeToX(startTime)) <= 4 || Math.Abs(e.X - TimeToX(endTime)) <= 4)) ? Cursors.SizeWE : Cursors.Default;
            if (dragEdge != 0)
            {
                MoveEdge(XToTime(e.X), dragEdge == 1);
                OnCutViewPositionChanged();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragEdge != 0)
            {
                dragEdge = 0;
                EventHandler handler = CutViewMoved;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int waveHeight = WaveformHeight > 0 ? Math.Min(WaveformHeight, Height) : Height;
            int top = (int)CutViewTopHeight;
            Graphics g = e.Graphics;
            int x1 = TimeToX(startTime), x2 = TimeToX(endTime);
            using (Brush normalBack = new SolidBrush(NormalBackColor))
            using (Brush selectedBack = new SolidBrush(SelectedBackColor))
            using (Pen normalWave = new Pen(NormalWFColor))
            using (Pen selectedWave = new Pen(SelectedWFColor))
            using (Pen frame = new Pen(WaveformFrameColor))
            {
                g.FillRectangle(normalBack, 0, top, Width, waveHeight);
                if (AudioDuration > 0)
                    g.FillRectangle(selectedBack, x1, top, Math.Max(1, x2 - x1), waveHeight);
                int middle = top + waveHeight / 2;
                for (int x = 0; x < Width && peaks.Length > 0; x++)
                {
                    int half = (int)(peaks[(long)x * peaks.Length / Width] * waveHeight / 2);
                    g.DrawLine(x >= x1 && x <= x2 ? selectedWave : normalWave, x, middle - half, x, middle + half);
                }
                g.DrawRectangle(frame, 0, top, Width - 1, waveHeight);
            }
            if (AudioDuration <= 0)
                return;
            using (Pen cut = new Pen(CutViewColor, 2))
            {
                g.DrawLine(cut, x1, 0, x1, top + waveHeight);
                g.DrawLine(cut, x2, 0, x2, top + waveHeight);
            }
            if (!double.IsNaN(playingTime))
            {
                using (Pen play = new Pen(IsPlaying ? PlayViewColor : PlayViewNormalColor))
                {
                    int x = TimeToX(playingTime);
                    g.DrawLine(play, x, top, x, top + waveHeight);
                }
            }
            using (Brush text = new SolidBrush(TextColor))
            {
                Font font = TextFont ?? Font;
                int y = top + waveHeight + WaveAndTextSpace;
                g.DrawString(TimeSpan.FromSeconds(0).ToString(@"mm\:ss"), font, text, 0, y);
                string end = TimeSpan.FromSeconds(AudioDuration).ToString(@"mm\:ss");
                g.DrawString(end, font, text, Width - g.MeasureString(end, font).Width, y);
            }
        }
    }
}
