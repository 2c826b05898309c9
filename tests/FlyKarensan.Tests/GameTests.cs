/*
 * Runs the game's static state through xUnit tests, one at a time, with each test starting after
 * objClear and a fresh Karen and ending with GameEnd. Tests that need the window call GameInit
 * first; keys reach the game by calling the window's protected OnKeyDown or OnKeyUp through
 * reflection, so DX.CheckHitKey sees them as held, and pixels are read back by painting the window
 * into a bitmap. Other tests set positions and flags directly and check the results of moves,
 * shots, hits and spins. Sounds are checked through the lines DX writes to standard output,
 * captured by swapping Console.Out.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static FlyKarensan.modFlyKarensan;

// The game's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlyKarensan.Tests
{
    public class GameTests : IDisposable
    {
        public GameTests()
        {
            // The game's fields are static and keep whatever the previous test left in them, so
            // they are cleared first.
            objClear();
            objKaren = new Karen();
        }

        public void Dispose()
        {
            // xUnit calls Dispose after every test, so GameEnd also runs for tests that never
            // called GameInit.
            GameEnd();
        }

        // Sends a key to the game's window, as the window gets it from the keyboard.
        private static void Key(string what, Keys key)
        {
            // OnKeyDown and OnKeyUp are protected members of Control, so they are reached by
            // reflection; they raise KeyDown or KeyUp on the form GameInit opened. A key sent down
            // stays in DX's held set until OnKeyUp is sent for it.
            typeof(Control).GetMethod(what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Application.OpenForms[0], new object[] { new KeyEventArgs(key) });
        }

        // What the window shows at (x, y) of its client area.
        private static Color Shown(int x, int y)
        {
            Form window = Application.OpenForms[0];
            using (var shot = new Bitmap(window.ClientSize.Width, window.ClientSize.Height))
            {
                // The form's background image is DX's back buffer, placed at the top left, so the
                // pixel read here is what the last drawing left there.
                window.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                return shot.GetPixel(x, y);
            }
        }

        [Fact]
        public void Job1_StartOpensTheWindowAndLoadsEveryFile()
        {
            GameInit();

            Form window = Application.OpenForms[0];
            Assert.Equal("飛べ！カレンさん！", window.Text);
            Assert.Equal(new Size(640, 480), window.ClientSize);
            // -1 is what DX returns when a file fails to load, so each handle must be something
            // else.
            Assert.DoesNotContain(-1, new[] { karenHnd, shotHnd, rickHnd, balHnd, bgmHnd, SEHitHnd, SECrashHnd });
            Assert.DoesNotContain(-1, new[] { modEasyDxlib.ELoad("title.png"), modEasyDxlib.ELoad("back.bmp"), modEasyDxlib.ELoad("over.bmp") });
        }

        [Fact]
        public void Job2_TitleEndsOnEscapeAndStartsOnSpace()
        {
            GameInit();
            score = 0;

            // Escape is already held when GameTitle checks the keys, and the screen centre must
            // show the title's colour.
            Key("OnKeyDown", Keys.Escape);
            GameTitle();
            Assert.Equal(1, EndFlg);
            Assert.Equal(Color.FromArgb(40, 40, 120), Shown(320, 240));

            // Escape is released first, because DX would otherwise still report it as held during
            // the second GameTitle call.
            Key("OnKeyUp", Keys.Escape);
            Key("OnKeyDown", Keys.Space);
            GameTitle();
            Assert.Equal(0, EndFlg);
            Assert.Equal(180, timecnt);
        }

        /// <summary>
        /// Each row gives a start, a move and the expected end. Row two: 2 - 6 = -4 is held at 0;
        /// row three: 606 + 6 = 612 is held at 608. So the tested area runs from 0 to 608 across
        /// and from 80 to 368 down.
        /// </summary>
        [Theory]
        [InlineData(100, 200, 6, -6, 106, 194)]
        [InlineData(2, 200, -6, 0, 0, 200)]
        [InlineData(606, 200, 6, 0, 608, 200)]
        [InlineData(100, 82, 0, -6, 100, 80)]
        [InlineData(100, 366, 0, 6, 100, 368)]
        public void Job3_KarenMovesAndStaysInsideThePlayArea(int x, int y, int mX, int mY, int endX, int endY)
        {
            objKaren.X = x;
            objKaren.Y = y;

            objKaren.MoveEx(mX, mY);

            Assert.Equal(new Point(endX, endY), new Point(objKaren.X, objKaren.Y));
        }

        [Fact]
        public void Job4_ShotLeavesKarensNoseAndIsDroppedPastTheRightEdge()
        {
            objKaren.X = 100;
            objKaren.Y = 200;
            ShotFlg[0] = 1;

            // Slot 0 is busy, so the shot must take slot 1, at 29 right of and 16 below Karen,
            // leaving slot 2 free.
            objKaren.Shot();

            Assert.Equal(1, ShotFlg[1]);
            Assert.Equal(new Point(129, 216), new Point(objShot[1].X, objShot[1].Y));
            Assert.Equal(0, ShotFlg[2]);

            // One move from x 605 takes the shot past the right edge, which clears its flag.
            objShot[1].X = 605;
            objShot[1].MoveEx(1, 8);
            Assert.Equal(0, ShotFlg[1]);
        }

        [Fact]
        public void Job5_RickFiresAtKarenAndLeavesPastTheLeftEdge()
        {
            objKaren.X = 0;
            objKaren.Y = 300;
            var rick = new Rick { X = 400, Y = 100 };
            rick.SetCanShot(1);
            rick.IntervalSet();
            RickFlg[0] = 1;
            balFlg[0] = 1;

            int frame = 0;
            // The loop gives Rick up to 60 frames; the first bullet must appear in slot 1 between
            // frames 40 and 60.
            while (balFlg[1] == 0 && frame < 60)
            {
                rick.MoveEx(0, -4);
                frame++;
            }

            Assert.InRange(frame, 40, 60);
            Ballet bullet = objBallet[1];
            Assert.Equal(new Point(rick.X, rick.Y), new Point(bullet.X, bullet.Y));
            bullet.MoveEx(1);
            int vX = bullet.X - rick.X, vY = bullet.Y - rick.Y;
            // The bullet aims from Rick's centre, 6.5 in from his corner, at Karen's centre, 16 in
            // from hers; one step must be about 6 pixels along that line, within 1 on each axis
            // for rounding.
            double toX = 16 - (rick.X + 6.5), toY = 316 - (rick.Y + 6.5), far = Math.Sqrt(toX * toX + toY * toY);
            Assert.InRange(vX, toX / far * 6 - 1, toX / far * 6 + 1);
            Assert.InRange(vY, toY / far * 6 - 1, toY / far * 6 + 1);

            // At x 2 one move takes Rick past the left edge and clears his flag.
            rick.X = 2;
            rick.MoveEx(0, -4);
            Assert.Equal(0, RickFlg[0]);

            // A bullet fired from Karen's centre stays there.
            objKaren.Y = 100;
            // With Karen at (0, 100), Rick's centre (15.5, 115.5) lies within a pixel of hers (16,
            // 116).
            new Rick { X = 9, Y = 109 }.Fire();
            objBallet[2].MoveEx(2);
            Assert.Equal(new Point(9, 109), new Point(objBallet[2].X, objBallet[2].Y));
        }

        [Theory]
        [InlineData(3, 200, -300, 200)]
        [InlineData(622, 200, 900, 200)]
        [InlineData(300, 82, 300, -300)]
        [InlineData(300, 382, 300, 900)]
        public void Job5_BulletIsDroppedAtEveryEdge(int x, int y, int karenX, int karenY)
        {
            // Karen is far beyond one edge so the bullet aims outward: x 3 to the left, x 622 to
            // the right, y 82 upward and y 382 downward.
            objKaren.X = karenX;
            objKaren.Y = karenY;
            objBallet[0] = new Ballet();
            objBallet[0].SetPos(x, y);
            objBallet[0].SetDir();
            balFlg[0] = 1;

            objBallet[0].MoveEx(0);

            Assert.Equal(0, balFlg[0]);
        }

        [Fact]
        public void Job6_ShotFindsTheRickItHitsAndTheRickSpinsOnce()
        {
            objShot[0] = new Shot { X = 100, Y = 200 };
            ShotFlg[0] = 1;
            objRick[2] = new Rick { X = 300, Y = 200 };
            RickFlg[2] = 1;
            // A Rick 200 to the right is no hit, so -1 comes back; the Rick at (110, 190) overlaps
            // and its slot, 3, is returned.
            Assert.Equal(-1, CheckHitShotRick(0));

            objRick[3] = new Rick { X = 110, Y = 190 };
            RickFlg[3] = 1;
            Assert.Equal(3, CheckHitShotRick(0));

            // Bomb must start a spinning Rick in slot 0 at the hit Rick's position; it lasts 12
            // Rotate calls and is gone after the 13th.
            Bomb(3);
            Assert.Equal(1, k2RFlag[0]);
            Assert.Equal(new Point(110, 190), new Point(objK2Rick[0].X, objK2Rick[0].Y));
            for (int turn = 0; turn < 12; turn++)
            {
                objK2Rick[0].Rotate(0);
            }
            Assert.Equal(1, k2RFlag[0]);
            objK2Rick[0].Rotate(0);
            Assert.Equal(0, k2RFlag[0]);
        }

        [Fact]
        public void Job7_KarenCrashesOnlyOnARealOverlapAndSpinsOut()
        {
            objKaren.X = 100;
            objKaren.Y = 200;
            objRick[0] = new Rick { X = 132, Y = 200 };
            objBallet[0] = new Ballet();
            objBallet[0].SetPos(100, 232);
            RickFlg[0] = 1;
            balFlg[0] = 1;
            // A Rick 32 to the right and a bullet 32 below only touch Karen's edge and count as no
            // hit; at 20 and 10 they do, and both are cleared.
            Assert.Equal(0, CheckHitKarenRick());
            Assert.Equal(0, CheckHitKarenBal());

            objRick[0].X = 120;
            objBallet[0].SetPos(110, 220);
            Assert.Equal(1, CheckHitKarenRick());
            Assert.Equal(1, CheckHitKarenBal());
            Assert.Equal(0, RickFlg[0] + balFlg[0]);

            // After Reset, 24 Rotate calls leave @out at 0, the 25th sets it, and Reset clears it
            // again.
            objKaren.Reset();
            for (int turn = 0; turn < 24; turn++)
            {
                objKaren.Rotate();
            }
            Assert.Equal(0, @out);
            objKaren.Rotate();
            Assert.Equal(1, @out);
            objKaren.Reset();
            Assert.Equal(0, @out);
        }

        [Fact]
        public void Job8_RoundEndsWhenTimeRunsOutAndRicksComeFaster()
        {
            GameInit();
            // With timecnt at 1 the round must end by itself on its first tick, with EndFlg still
            // 0.
            timecnt = 1;
            EndFlg = 0;
            TextWriter console = Console.Out;
            var sounds = new StringWriter();
            // DX writes each sound to standard output, so it is captured here and restored once
            // GameMain returns.
            Console.SetOut(sounds);

            // Escape after 10 s fails the test, where the round would not end by itself.
            using (new System.Threading.Timer(_ => Key("OnKeyDown", Keys.Escape), null, 10000, Timeout.Infinite))
            {
                GameMain();
            }
            Console.SetOut(console);

            Assert.Equal(0, EndFlg);
            Assert.Equal(0, timecnt);
            Assert.Equal(45, rickPop);
            // Carriage returns are removed so the comparison does not depend on the platform's
            // line ending.
            Assert.Equal("sound: play the-expendables.MP3\nsound: stop the-expendables.MP3\n", sounds.ToString().Replace("\r", ""));
        }

        [Fact]
        public void Job9_EscapeEndsTheRoundAndGameOverShowsTheScore()
        {
            GameInit();
            // Slot 5 of each list, @out and score are set so the test can see that an Escape-ended
            // round clears them all.
            ShotFlg[5] = RickFlg[5] = balFlg[5] = k2RFlag[5] = 1;
            @out = 1;
            score = 30;
            Key("OnKeyDown", Keys.Escape);

            GameMain();

            Assert.Equal(1, EndFlg);
            Assert.Equal(0, score);
            Assert.Equal(0, ShotFlg[5] + RickFlg[5] + balFlg[5] + k2RFlag[5] + @out);

            var clock = Stopwatch.StartNew();
            GameOver();
            // GameOver must hold for 2.5 to 4 seconds and leave its colour at the screen centre.
            Assert.InRange(clock.ElapsedMilliseconds, 2500, 4000);
            Assert.Equal(Color.FromArgb(120, 20, 20), Shown(320, 240));
        }
    }
}
