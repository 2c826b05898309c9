/*
 * Thin wrappers over DxLib calls. Each one passes its arguments through and returns DxLib's result
 * unchanged. Radian converts degrees to the radians that DrawRotaGraph takes, e.g. 90 gives π/2,
 * about 1.571.
 */
using DxLibDLL;
using System;

namespace FlyKarensan
{
    // 使いやすいDxlib関数集
    static class modEasyDxlib
    {
        // 定数宣言
        public const int DTRUE = 1;
        /// <summary>
        /// DTRUE and DFALSE match the 1 and 0 that CheckHitKey returns for a held or released key.
        /// </summary>
        public const int DFALSE = 0;

        // タイトルを変更する
        public static int ESetTitle(string inTitle)
        {
            return DX.SetMainWindowText(inTitle);
        }

        // 画像のロード
        public static int ELoad(string inFile)
        {
            return DX.LoadGraph(inFile);
        }

        // 画像を消す
        public static int EClear()
        {
            return DX.ClearDrawScreen();
        }

        // 画像の表示
        public static int EDraw(int inX, int inY, int inHnd, int inTrans = 1)
        {
            // inTrans defaults to 1, so pixels in the colour set by SetTransColor (black here) are
            // skipped; callers pass 0 to draw opaque backgrounds.
            return DX.DrawGraph(inX, inY, inHnd, inTrans);
        }

        // 画像の拡大表示
        public static int EDrawEx(int inX1, int inY1, int inX2, int inY2, int inHnd, int inTrans = 1)
        {
            return DX.DrawExtendGraph(inX1, inY1, inX2, inY2, inHnd, inTrans);
        }

        // 画像の回転
        public static int EDrawR(int inX, int inY, double inExtRate, double inAngle, int inHnd, int inTrans = 1, int inTurnFlag = 0)
        {
            // The angle is in radians; Karen and Kuru2Rick convert their degree counters with
            // Radian first.
            return DX.DrawRotaGraph(inX, inY, inExtRate, inAngle, inHnd, inTrans, inTurnFlag);
        }

        // 画像の反映
        public static int EFlip()
        {
            return DX.ScreenFlip();
        }

        // キー入力
        public static int EInKey(int inKey)
        {
            // Returns 1 while the key is held, which callers compare with DTRUE.
            return DX.CheckHitKey(inKey);
        }

        // 待つ
        public static int EWait(int inTime)
        {
            // WaitTimer blocks the calling thread for the given number of milliseconds.
            return DX.WaitTimer(inTime);
        }

        // 文字列の表示
        public static int EWrite(int inX, int inY, string inText, long inColor)
        {
            // Convert.ToUInt32 throws OverflowException for a negative value or one above the uint
            // range; a colour obtained from DX.GetColor converts back unchanged.
            return DX.DrawString(inX, inY, inText, Convert.ToUInt32(inColor));
        }

        // mp3をロード
        public static int EMLoad(string inFile)
        {
            return DX.LoadSoundMem(inFile);
        }

        // mp3を再生
        public static int EMPlay(int inHnd, int inPlayType)
        {
            return DX.PlaySoundMem(inHnd, inPlayType);
        }

        // mp3を止める
        public static int EMStop(int inHnd)
        {
            return DX.StopSoundMem(inHnd);
        }

        // 角度をラジアンに変換する関数　※変換できれば変数も可
        public static double Radian(int inAngle)
        {
            // 360(°) : 2π(rad) =  inAngle(°) : x (rad)
            return 2.0 * Math.PI / 360.0 * inAngle;
        }
    }
}
