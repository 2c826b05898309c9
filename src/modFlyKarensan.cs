/*
 * Shared game state and the game loop. Main initialises DxLib, then repeats title, round and
 * game-over screens until the title reports a quit. Each kind of object lives in a pool made of a
 * flag array, where 1 marks a slot in use, and an object array. The entity classes clear their own
 * flag when they leave or finish, and GameMain then nulls the object where it checks. Each frame,
 * GameMain handles Karen and input, then shots, Ricks, bullets and explosions, each with its own
 * move, draw and hit steps, then the counters, the wait and the flip.
 */
using DxLibDLL;
using System;
using Microsoft.VisualBasic;
using static FlyKarensan.modEasyDxlib;

namespace FlyKarensan
{
    // 飛べ！カレンさん！モジュール
    static class modFlyKarensan
    {
        // 描画関係
        // 画像の変数
        public static int karenHnd;
        /// <summary>
        /// Created once in GameInit and reused across rounds; GameMain resets its position and size
        /// at the start of each round.
        /// </summary>
        public static Karen objKaren;
        public static int backHnd;
        public static int shotHnd;
        public static int rickHnd;
        /// <summary>
        /// Frames between Rick spawns; starts at RICK_SPEED each round and shrinks by DIFF_LIMIT
        /// every LEVEL_UP seconds of play.
        /// </summary>
        public static int rickPop;
        public static int balHnd;
        
        // 音楽変数
        public static int bgmHnd;
        public static int SEHitHnd;
        public static int SECrashHnd;

        /// <summary>
        /// Pool capacity for Karen's shots; when every slot is busy, Shot simply fires nothing.
        /// </summary>
        public const int SHOT_MAX = 50;
        public const int SHOT_W = 29;
        public const int SHOT_H = 5;

        public const int RICK_MAX = 50;
        public const int RICK_W = 32;
        public const int RICK_H = 32;

        public const int BOMB_MAX = 50;

        public const int BALLET_MAX = 100;
        public const int BALLET_W = 13;
        public const int BALLET_H = 13;

        /// <summary>
        /// Minimum number of frames between two of Karen's shots, counted with keyCount in
        /// GameMain.
        /// </summary>
        public const int RAPID_SPEED = 20;
        public const int RICK_SPEED = 50;
        /// <summary>
        /// Used both as the points for each Rick shot down and as the number of seconds between
        /// difficulty steps.
        /// </summary>
        public const int LEVEL_UP = 10;
        /// <summary>
        /// Both the amount rickPop shrinks by and the lowest value it may reach.
        /// </summary>
        public const int DIFF_LIMIT = 5;
        /// <summary>
        /// Also the number of frames counted as one second by mincnt, besides being the upper bound
        /// of a Rick's fire interval.
        /// </summary>
        public const int E_RAPID_MAX = 60;
        public const int E_RAPID_MIN = 40;
        /// <summary>
        /// Length of a bullet's step per frame; SetDir rounds each axis separately, so the actual
        /// step length can differ slightly.
        /// </summary>
        public const int BALLET_SPEED = 6;

        // 画面
        public static int screenW = 640;
        /// <summary>
        /// The play area is 640x320 starting at y=80 inside the 640x480 window, leaving a strip
        /// above it where the score and time text is written at y=48.
        /// </summary>
        public static int screenH = 320;
        public static int screenX = 0;
        public static int screenY = 80;

        // 変数
        public static int EndFlg;
        /// <summary>
        /// Seconds left in the round; GameTitle sets it to 180 and GameMain lowers it once every
        /// mincnt cycle.
        /// </summary>
        public static int timecnt;
        public static int mincnt;
        /// <summary>
        /// Set to 1 by Karen.Rotate when the spin after a hit is complete, which makes GameMain end
        /// the round.
        /// </summary>
        public static int @out;
        public static int score;

        // オブジェクトを配列にする
        public static Shot[] objShot = new Shot[SHOT_MAX + 1];
        /// <summary>
        /// Each pool is scanned only over indices 0 to MAX-1 by the loops here and in the entity
        /// classes.
        /// </summary>
        public static int[] ShotFlg = new int[SHOT_MAX + 1];
        public static Rick[] objRick = new Rick[RICK_MAX + 1];
        public static int[] RickFlg = new int[RICK_MAX + 1];
        public static Ballet[] objBallet = new Ballet[BALLET_MAX + 1];
        public static int[] balFlg = new int[BALLET_MAX + 1];
        public static Kuru2Rick[] objK2Rick = new Kuru2Rick[BOMB_MAX + 1];
        public static int[] k2RFlag = new int[BOMB_MAX + 1];

        // 起動時の処理
        [STAThread]
        public static void Main()
        {
            GameInit();

            if (EndFlg == 0)
            {
                while (true)
                {
                    GameTitle();
                    if (EndFlg == 1)
                    {
                        break;
                    }
                    // Reached only after GameTitle returned with EndFlg at 0.
                    EndFlg = 0;
                    GameMain();
                    // GameOver runs whatever way GameMain ended, and an EndFlg of 1 set in
                    // GameMain is replaced when GameTitle runs again, so Escape during a round
                    // leads back to the title.
                    GameOver();
                }
            }

            GameEnd();
        }
        
        // ゲーム初期化
        public static void GameInit()
        {
            // ウィンドウの設定
            DX.SetGraphMode(640, 480, 32);
            // Windowed mode and the window title are set before DxLib_Init.
            DX.ChangeWindowMode(1);
            ESetTitle("飛べ！カレンさん！");
            DX.DxLib_Init();
            // The draw target can only be set once DxLib is initialised.
            DX.SetDrawScreen(DX.DX_SCREEN_BACK);

            // 透過色を黒にします
            DX.SetTransColor(0, 0, 0);

            // カレンさん画像ＩＤを取得
            karenHnd = ELoad("karen.bmp");
            objKaren = new Karen();
            shotHnd = ELoad("shot.bmp");
            rickHnd = ELoad("rick.bmp");
            balHnd = ELoad("bal.bmp");
            bgmHnd = EMLoad("the-expendables.MP3");
            SEHitHnd = EMLoad("scream1.mp3");
            SECrashHnd = EMLoad("scream-woman1.mp3");
        }
        
        // ゲームタイトル
        public static void GameTitle()
        {
            // The title screen frees the previous background image and loads its own; on later
            // rounds the freed image is the game-over picture.
            DX.DeleteGraph(backHnd);
            backHnd = ELoad("title.png");

            while (true)
            {
                // Drawn with transparency off so black areas of the title picture are not skipped.
                EDraw(screenX, screenY, backHnd, 0);

                long txtColor = DX.GetColor(255, 255, 255);
                // The score shown is from the last round, since GameMain resets it only when a
                // round starts.
                EWrite(5, screenY - 32, "SCORE:" + Conversion.Str(score), txtColor);

                EFlip();

                // Space is tested first, so Space and Escape pressed on the same frame start a
                // round.
                if (EInKey(DX.KEY_INPUT_SPACE) == DTRUE)
                {
                    EndFlg = 0;
                    break;
                }
                else if (DX.ProcessMessage() == -1)
                {
                    EndFlg = 1;
                    break;
                }
                else if (EInKey(DX.KEY_INPUT_ESCAPE) == DTRUE)
                {
                    EndFlg = 1;
                    break;
                }
            }

            // 180 seconds at 60 counted frames each; the play background replaces the title image
            // before the round starts.
            timecnt = 180;
            DX.DeleteGraph(backHnd);
            backHnd = ELoad("back.bmp");
        }

        // ゲームメイン
        public static void GameMain()
        {
            // mov is 0 while Karen is controllable and 1 while she spins after a hit; keyCount
            // counts frames since the last shot; frame drives Rick spawning.
            int mov = 0, keyCount = 0, frame = 0, i;

            // Empties all four pools and clears out, so nothing from the last round survives.
            objClear();

            // ゲームの初期化
            score = 0;

            // カレンさんを元に戻す
            // カレンさんの座標
            objKaren.X = 0;
            // Karen starts at the left edge halfway down the play area: 80 + 320/2 = 240.
            objKaren.Y = checked((int)Math.Round(screenY + screenH / 2.0));

            // カレンさんの幅
            objKaren.Width = 32;
            objKaren.Height = 32;

            // ミニCountをセットする
            mincnt = E_RAPID_MAX;
            rickPop = RICK_SPEED;

            EMPlay(bgmHnd, 4);

            // 画面Loop
            while (true)
            {
                // 画像を消す
                EClear();

                // バックスクリーンに背景を描画
                checked
                {
                    // The background is stretched to fill exactly the play area.
                    EDrawEx(screenX, screenY, screenX + screenW, screenY + screenH, backHnd, 0);
                }
                

                long txtColor = DX.GetColor(255, 255, 255);
                // VB's Conversion.Str puts a leading space before non-negative numbers, which
                // separates them from the labels.
                EWrite(5, screenY - 32, "SCORE:" + Conversion.Str(score), txtColor);
                EWrite(500, screenY - 32, "TIME:" + Conversion.Str(timecnt), txtColor);

                // カレンさんを動かす
                if (mov == 0)
                {
                    // When opposite keys are both held, the later test wins: Down overrides Up and
                    // Right overrides Left; a diagonal moves 6 on each axis.
                    int mX = 0;
                    int mY = 0;

                    // 任意の位置にカレンさんを移動する
                    if (EInKey(DX.KEY_INPUT_UP) == DTRUE)
                    {
                        mY = -6;
                    }

                    if (EInKey(DX.KEY_INPUT_DOWN) == DTRUE)
                    {
                        mY = 6;
                    }

                    if (EInKey(DX.KEY_INPUT_LEFT) == DTRUE)
                    {
                        mX = -6;
                    }

                    if (EInKey(DX.KEY_INPUT_RIGHT) == DTRUE)
                    {
                        mX = 6;
                    }

                    // スペースキーを押したカレンショット
                    if (EInKey(DX.KEY_INPUT_SPACE) == DTRUE && keyCount >= RAPID_SPEED)
                    {
                        // keyCount starts at 0 each round, so the first shot needs 20 frames, and
                        // later shots need 20 frames after the last one.
                        keyCount = 0;
                        objKaren.Shot();
                    }

                    // Movement and clamping happen before drawing, so Karen is drawn at her
                    // clamped position.
                    objKaren.MoveEx(mX, mY);
                    objKaren.Draw(karenHnd);
                }
                else
                {
                    // カレンが被弾したらくるくるさせる
                    objKaren.Rotate();

                    // The round ends as soon as the spin completes, before another spinning frame
                    // is drawn.
                    if (@out == 1)
                    {
                        break;
                    }
                    objKaren.RDraw();
                }

                // カレンショットを移動する
                i = 0;
                do
                {
                    if (ShotFlg[i] == 1)
                    {
                        // Shots move 8 pixels right each frame; MoveEx clears the flag once the
                        // right side passes the play area.
                        objShot[i].MoveEx(i, 8);

                        // objShotはMoveEx内でMoveExで画面外に出た時に消すので0だった場合はビックリマーク(null)を入れる
                        if (ShotFlg[i] == 0)
                        {
                            objShot[i] = null;
                        }
                    }

                    i = checked(i + 1);
                }
                while (i < SHOT_MAX);

                i = 0;
                do
                {
                    if (ShotFlg[i] == 1)
                    {
                        // カレンショットを表示します
                        objShot[i].Draw(shotHnd);
                    }

                    i = checked(i + 1);
                }
                while (i < SHOT_MAX);

                // カレンショットとリックの当たり判定チェック
                i = 0;

                do
                {
                    if (ShotFlg[i] == 1)
                    {
                        // Returns the index of the first Rick hit by this shot, or -1.
                        int nNum = CheckHitShotRick(i);
                        if (nNum >= 0)
                        {
                            // リックに当たった音を再生する
                            EMPlay(SEHitHnd, DX.DX_PLAYTYPE_BACK);
                            // リックにショットが当たったら点数を加える
                            score = checked(score + LEVEL_UP);
                            ShotFlg[i] = 0;
                            objShot[i] = null;
                            // The Rick's flag is cleared before Bomb, but its object is nulled
                            // only after, because Bomb reads its position.
                            RickFlg[nNum] = 0;
                            // 玉が炸裂する
                            Bomb(nNum);
                            // null リック
                            objRick[nNum] = null;
                        }
                    }

                    i = checked(i + 1);
                }
                while (i < SHOT_MAX);
                
                // リックを出現させる
                if (frame % rickPop == 0)
                {
                    i = 0;
                    do
                    {
                        // 居ない場合出現させる
                        if (RickFlg[i] == 0)
                        {
                            RickFlg[i] = 1;
                            objRick[i] = new Rick();
                            objRick[i].SetCanShot(DX.GetRand(1));
                            objRick[i].IntervalSet();
                            // Spawned flush with the right edge: 0 + 640 - 32 = 608.
                            objRick[i].X = checked(screenX + screenW - RICK_W);
                            // GetRand(288) gives 0 to 288, so Y runs from 80 to 368 and the
                            // 32-pixel box stays inside the play area.
                            objRick[i].Y = checked(screenY + DX.GetRand(screenH - RICK_H));
                            break;
                        }

                        i = checked(i + 1);
                    }
                    while (i < RICK_MAX);
                }

                // リックを移動させる
                i = 0;
                do
                {
                    if (RickFlg[i] == 1)
                    {
                        // Ricks move 4 pixels left per frame and may fire a bullet during the same
                        // call.
                        objRick[i].MoveEx(i, -4);

                        // objRickはMoveExで画面外に出た時に消すので0だった場合はビックリマーク(null)を入れる
                        if (RickFlg[i] == 0)
                        {
                            objRick[i] = null;
                        }
                    }

                    i = checked(i + 1);
                }
                while (i < RICK_MAX);

                // リックを表示する
                i = 0;
                do
                {
                    if (RickFlg[i] == 1)
                    {
                        objRick[i].Draw(rickHnd);
                    }

                    i = checked(i + 1);
                }
                while (i < RICK_MAX);

                // カレンさんとリックの当たり判定チェック
                if (mov == 0 && CheckHitKarenRick() == 1)
                {
                    EMPlay(SECrashHnd, DX.DX_PLAYTYPE_BACK);
                    mov = 1;
                    objKaren.Reset();
                }

                // 弾を動かす
                i = 0;
                do
                {
                    if (balFlg[i] == 1)
                    {
                        // Bullets clear their own flag when they cross any edge; Fire later
                        // replaces the object in a freed slot.
                        objBallet[i].MoveEx(i);
                    }
                    i = checked(i + 1);
                }
                while (i < BALLET_MAX);

                // 弾を表示する
                i = 0;
                do
                {
                    if (balFlg[i] == 1)
                    {
                        objBallet[i].Draw(balHnd);
                    }
                    i = checked(i + 1);
                }
                while (i < BALLET_MAX);


                // カレンさんと弾の当たり判定チェック
                if (mov == 0 && CheckHitKarenBal() == 1)
                {
                    // カレンさんに弾が当たった音を再生する
                    EMPlay(SECrashHnd, DX.DX_PLAYTYPE_BACK);
                    mov = 1;
                    objKaren.Reset();
                }
                

                i = 0;
                do
                {
                    if (k2RFlag[i] == 1)
                    {
                        // Turned first, and drawn only if the turn did not finish it.
                        objK2Rick[i].Rotate(i);
                        
                        if (k2RFlag[i] == 0)
                        {
                            objK2Rick[i] = null;
                        }
                        else
                        {
                            objK2Rick[i].RDraw();
                        }
                    }
                    i = checked(i + 1);
                }
                while (i < BOMB_MAX);

                // keyCount wraps to 0 after 999, which again needs 20 frames before the next shot.
                keyCount = checked(keyCount + 1);
                if (keyCount > 999)
                {
                    keyCount = 0;
                }
                frame = checked(frame + 1);
                if (frame > 9999)
                {
                    frame = 0;
                }

                // Every 60 frames one second comes off the timer; e.g. at 170, 170 % 10 = 0, so
                // rickPop drops from 50 to 45, reaching its floor of 5 at 90 seconds left.
                mincnt = checked(mincnt - 1);
                if (mincnt == 0)
                {
                    timecnt = checked(timecnt - 1);
                    mincnt = E_RAPID_MAX;

                    if (timecnt % LEVEL_UP == 0)
                    {
                        rickPop = checked(rickPop - DIFF_LIMIT);
                        if (rickPop <= DIFF_LIMIT)
                        {
                            rickPop = DIFF_LIMIT;
                        }
                    }

                    // The round also ends when the timer reaches zero, before the final frame is
                    // flipped.
                    if (timecnt <= 0)
                    {
                        break;
                    }
                }

                // 画像の反映
                EWait(17);
                EFlip();

                // ProcessMessage returns -1 once the window is closed.
                if (DX.ProcessMessage() == -1)
                {
                    EndFlg = 1;
                    break;
                }

                if (EInKey(DX.KEY_INPUT_ESCAPE) == DTRUE)
                {
                    EndFlg = 1;
                    break;
                }
            }
            // The music stops whatever way the loop ended.
            EMStop(bgmHnd);
        }
        
        // ゲームオーバー画面
        public static void GameOver()
        {
            // Shows the game-over picture and score, then blocks for 2.5 seconds with no input
            // handling.
            DX.DeleteGraph(backHnd);
            backHnd = ELoad("over.bmp");
            EDraw(screenX, screenY, backHnd, 0);

            long txtColor = DX.GetColor(255, 255, 255);
            EWrite(5, screenY - 32, "SCORE:" + Conversion.Str(score), txtColor);
            EFlip();

            EWait(2500);
        }

        // ゲーム終了時の動作
        public static void GameEnd()
        {
            DX.DxLib_End();
        }

        // カレンさんと弾の当たり判定チェック
        public static int CheckHitKarenBal()
        {
            // Karen's box comes from her own Width and Height, while each bullet's box uses the
            // BALLET_W and BALLET_H constants.
            int mX = objKaren.X;
            int mY = objKaren.Y;
            int mW = objKaren.Width;
            int mH = objKaren.Height;

            int X, Y, W, H, i;
            int ret = 0;

            i = 0;
            do
            {
                if (balFlg[i] == 1)
                {
                    // 当たり判定
                    X = objBallet[i].X;
                    Y = objBallet[i].Y;
                    W = BALLET_W;
                    H = BALLET_H;

                    // Boxes count as hitting when, on both axes, one box's start lies inside the
                    // other's span, tested in both directions; equal starts count as a hit.
                    if ((mX >= X & mX < X + W | X > mX & X < mX + mW) & (mY >= Y & mY < Y + H | Y > mY & Y < mY + mH))
                    {
                        // カレンさんに当たった
                        balFlg[i] = 0;
                        // Only the first bullet found is removed; others overlapping Karen stay,
                        // but the mov check keeps them from counting again.
                        ret = 1;
                        break;
                    }
                }
                i = checked(i + 1);
            }
            while (i < BALLET_MAX);
            return ret;
        }

        // カレンさんとリックの当たり判定チェック
        public static int CheckHitKarenRick()
        {
            int mX = objKaren.X;
            int mY = objKaren.Y;
            int mW = objKaren.Width;
            int mH = objKaren.Height;

            int X, Y, W, H, i;
            int ret = 0;

            i = 0;
            do
            {
                if (RickFlg[i] == 1)
                {
                    // 当たり判定
                    X = objRick[i].X;
                    Y = objRick[i].Y;
                    W = RICK_W;
                    H = RICK_H;

                    // E.g. Karen at (100,200) and a Rick at (120,220): 120 > 100 and 120 < 132,
                    // 220 > 200 and 220 < 232, so they hit; a Rick at X=132 would miss, since 132
                    // < 132 fails.
                    if ((mX >= X & mX < X + W | X > mX & X < mX + mW) & (mY >= Y & mY < Y + H | Y > mY & Y < mY + mH))
                    {
                        // カレンさんに当たった
                        RickFlg[i] = 0;
                        ret = 1;
                        break;
                    }
                }
                i = checked(i + 1);
            }
            while (i < RICK_MAX);
            return ret;
        }

        // カレンショットとリックの当たり判定チェック
        public static int CheckHitShotRick(int inId)
        {
            // The shot's box is 29x5 from its constants.
            int x = objShot[inId].X;
            int y = objShot[inId].Y;
            int w = SHOT_W;
            int h = SHOT_H;

            int X, Y, W, H, i;
            int ret = -1;

            i = 0;
            do
            {
                if (RickFlg[i] == 1)
                {
                    // 当たり判定
                    X = objRick[i].X;
                    Y = objRick[i].Y;
                    W = RICK_W;
                    H = RICK_H;

                    // E.g. a shot at (129,256) and a Rick at (150,250): 150 > 129 and 150 < 158,
                    // 256 >= 250 and 256 < 282, so the shot hits.
                    if ((x >= X & x < X + W | X > x & X < x + w) & (y >= Y & y < Y + H | Y > y & Y < y + h))
                    {
                        // The lowest matching index is returned, so a shot removes at most one
                        // Rick.
                        ret = i;
                        break;
                    }
                }

                i = checked(i + 1);
            }
            while (i < RICK_MAX);
            return ret;
        }

        // 玉を炸裂させる
        public static void Bomb(int inId)
        {
            // Uses the first free explosion slot at the Rick's top-left; with all BOMB_MAX slots
            // busy, no explosion is shown. Must be called while objRick[inId] still exists.
            int i = 0;
            do
            {
                if (k2RFlag[i] == 0)
                {
                    k2RFlag[i] = 1;
                    objK2Rick[i] = new Kuru2Rick();
                    objK2Rick[i].X = objRick[inId].X;
                    objK2Rick[i].Y = objRick[inId].Y;
                    // ここで角度のリセット
                    objK2Rick[i].Reset();
                    break;
                }

                i = checked(i + 1);
            }
            while (i < BOMB_MAX);
        }

        // 全オブジェクトを消す
        public static void objClear()
        {
            // Clears the flag and nulls the object in slots 0 to MAX-1 of every pool.
            int i = 0;
            do
            {
                ShotFlg[i] = 0;
                objShot[i] = null;
                i = checked(i + 1);
            }
            while (i < SHOT_MAX);

            i = 0;
            do
            {
                RickFlg[i] = 0;
                objRick[i] = null;
                i = checked(i + 1);
            }
            while (i < RICK_MAX);


            i = 0;
            do
            {
                k2RFlag[i] = 0;
                objK2Rick[i] = null;
                i = checked(i + 1);
            }
            while (i < BOMB_MAX);

            i = 0;
            do
            {
                balFlg[i] = 0;
                objBallet[i] = null;
                i = checked(i + 1);
            }
            while (i < BALLET_MAX);

            // Clearing out keeps the new round from ending on its first frame.
            @out = 0;
        }
    }
}
