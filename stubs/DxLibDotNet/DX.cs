// Stand-in for the DxLib game library (DxLibDotNet.dll, namespace DxLibDLL), which is Windows-only
// and not served here. It is no renderer of its own: it hands the window, drawing and keys on to
// Windows Forms and System.Drawing, and only the members that the game calls are here. There is no
// sound device, so each sound played or stopped is written as one line to standard output.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DxLibDLL
{
    public static class DX
    {
        public const int DX_SCREEN_BACK = -2;
        public const int DX_PLAYTYPE_BACK = 1;
        // Key codes are the window's own key values.
        public const int KEY_INPUT_SPACE = (int)Keys.Space;
        public const int KEY_INPUT_ESCAPE = (int)Keys.Escape;
        public const int KEY_INPUT_UP = (int)Keys.Up;
        public const int KEY_INPUT_DOWN = (int)Keys.Down;
        public const int KEY_INPUT_LEFT = (int)Keys.Left;
        public const int KEY_INPUT_RIGHT = (int)Keys.Right;

        private static int width = 640, height = 480;
        private static string title = "";
        private static Form window;
        private static bool closed;
        private static Bitmap back;
        private static Graphics draw;
        private static HashSet<Keys> held = new HashSet<Keys>();
        private static ImageAttributes trans = new ImageAttributes();
        // Handle 0 is never given out, so a handle that was never loaded draws and deletes nothing.
        private static readonly List<Image> graphs = new List<Image> { null };
        private static readonly List<string> sounds = new List<string>();
        private static readonly Random random = new Random();

        public static int SetGraphMode(int sizeX, int sizeY, int colorBitDepth)
        {
            width = sizeX;
            height = sizeY;
            return 0;
        }

        // Only windowed mode is offered.
        public static int ChangeWindowMode(int flag) { return 0; }

        // Drawing always goes to the back buffer that ScreenFlip shows.
        public static int SetDrawScreen(int drawScreen) { return 0; }

        public static int SetMainWindowText(string windowText)
        {
            // The game sets it before DxLib_Init, which opens the window with it.
            title = windowText;
            return 0;
        }

        public static int DxLib_Init()
        {
            window = new Form { Text = title, ClientSize = new Size(width, height), FormBorderStyle = FormBorderStyle.FixedSingle, MaximizeBox = false };
            held = new HashSet<Keys>();
            closed = false;
            window.KeyDown += (s, e) => held.Add(e.KeyCode);
            window.KeyUp += (s, e) => held.Remove(e.KeyCode);
            window.FormClosed += (s, e) => closed = true;
            back = new Bitmap(width, height);
            draw = Graphics.FromImage(back);
            // Text is drawn again each frame without a clear: no smoothing, so it stays as it is.
            draw.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            draw.Clear(Color.Black);
            window.BackgroundImage = back;
            window.BackgroundImageLayout = ImageLayout.None;
            window.Show();
            Application.DoEvents();
            return 0;
        }

        public static int DxLib_End()
        {
            if (window != null && !window.IsDisposed) window.Dispose();
            return 0;
        }

        // Pumps the window's messages; -1 once the window is closed.
        public static int ProcessMessage()
        {
            Application.DoEvents();
            return closed ? -1 : 0;
        }

        public static int SetTransColor(int red, int green, int blue)
        {
            Color c = Color.FromArgb(red, green, blue);
            trans = new ImageAttributes();
            trans.SetColorKey(c, c);
            return 0;
        }

        public static int LoadGraph(string fileName)
        {
            try
            {
                graphs.Add(new Bitmap(fileName));
            }
            catch (Exception)
            {
                return -1;
            }
            return graphs.Count - 1;
        }

        public static int DeleteGraph(int grHandle)
        {
            Image img = Graph(grHandle);
            if (img == null) return -1;
            img.Dispose();
            graphs[grHandle] = null;
            return 0;
        }

        public static int ClearDrawScreen()
        {
            draw.Clear(Color.Black);
            return 0;
        }

        public static int DrawGraph(int x, int y, int grHandle, int transFlag)
        {
            Image img = Graph(grHandle);
            return img == null ? -1 : DrawExtendGraph(x, y, x + img.Width, y + img.Height, grHandle, transFlag);
        }

        public static int DrawExtendGraph(int x1, int y1, int x2, int y2, int grHandle, int transFlag)
        {
            Image img = Graph(grHandle);
            if (img == null) return -1;
            draw.DrawImage(img, new Rectangle(x1, y1, x2 - x1, y2 - y1), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, transFlag != 0 ? trans : null);
            return 0;
        }

        // Places the image by its centre, turned by angle (radians) and scaled by exRate.
        public static int DrawRotaGraph(int x, int y, double exRate, double angle, int grHandle, int transFlag, int turnFlag)
        {
            Image img = Graph(grHandle);
            if (img == null) return -1;
            draw.TranslateTransform(x, y);
            draw.RotateTransform((float)(angle * 180.0 / Math.PI));
            draw.ScaleTransform((float)(turnFlag != 0 ? -exRate : exRate), (float)exRate);
            int left = -img.Width / 2, top = -img.Height / 2;
            DrawExtendGraph(left, top, left + img.Width, top + img.Height, grHandle, transFlag);
            draw.ResetTransform();
            return 0;
        }

        public static uint GetColor(int red, int green, int blue)
        {
            return (uint)(red << 16 | green << 8 | blue);
        }

        public static int DrawString(int x, int y, string str, uint color)
        {
            using (var brush = new SolidBrush(Color.FromArgb((int)(0xFF000000 | color))))
            {
                draw.DrawString(str, SystemFonts.DefaultFont, brush, x, y);
            }
            return 0;
        }

        // Shows the back buffer in the window.
        public static int ScreenFlip()
        {
            if (closed || window == null || window.IsDisposed) return 0;
            window.Invalidate();
            Application.DoEvents();
            return 0;
        }

        // 1 while the key is held down in the window, else 0.
        public static int CheckHitKey(int keyCode)
        {
            return held.Contains((Keys)keyCode) ? 1 : 0;
        }

        public static int WaitTimer(int waitTime)
        {
            Thread.Sleep(waitTime);
            return 0;
        }

        // 0 to randMax inclusive.
        public static int GetRand(int randMax)
        {
            return random.Next(randMax + 1);
        }

        public static int LoadSoundMem(string fileName)
        {
            if (!File.Exists(fileName)) return -1;
            sounds.Add(fileName);
            return sounds.Count - 1;
        }

        public static int PlaySoundMem(int soundHandle, int playType)
        {
            return Sound("play", soundHandle);
        }

        public static int StopSoundMem(int soundHandle)
        {
            return Sound("stop", soundHandle);
        }

        private static int Sound(string what, int soundHandle)
        {
            if (soundHandle < 0 || soundHandle >= sounds.Count) return -1;
            Console.WriteLine("sound: " + what + " " + sounds[soundHandle]);
            return 0;
        }

        private static Image Graph(int grHandle)
        {
            return grHandle >= 0 && grHandle < graphs.Count ? graphs[grHandle] : null;
        }
    }
}
