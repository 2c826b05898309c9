/*
 * The player's character. MoveEx applies one step and pushes the box back inside the play area,
 * and Shot puts a new shot in the first free pool slot. After a hit, GameMain calls Reset once and
 * then Rotate and RDraw each frame until the angle passes 360 and the shared out flag ends the
 * round.
 */
using DxLibDLL;
using System;
using static FlyKarensan.modEasyDxlib;
using static FlyKarensan.modFlyKarensan;
using static System.Math;

namespace FlyKarensan
{
    // カレンさんクラス
    public class Karen : Chara
    {
        // メンバ変数
        private int cNowAngle;

        // デフォルトコンストラクタ
        public Karen()
        {
        }

        // 移動して制限をかける
        public void MoveEx(int inX, int inY)
        {
            // 通常の移動
            this.Move(inX, inY);

            // 自分が画面から出たら戻す（Left）
            if (this.X < screenX)
            {
                this.X = screenX;
            }

            // 自分が画面から出たら戻す（Right）
            if (this.X + this.Width > screenX + screenW)
            {
                // Each edge is checked separately after the move, so a step that crosses an edge
                // is cut short rather than undone; e.g. X=610, width 32, moving +6 gives 616,
                // whose right side 648 passes 640, so X becomes 608.
                this.X = screenX + screenW - this.Width;
            }
            
            // 自分が画面から出たら戻す（Upper）
            if (this.Y < screenY)
            {
                // The top limit is screenY rather than 0, which keeps Karen out of the strip above
                // the play area where the score text is written.
                this.Y = screenY;
            }

            // 自分が画面から出たら戻す（Lower）
            if (this.Y + this.Height > screenY + screenH)
            {
                this.Y = screenY + screenH - this.Height;
            }
        }

        // ①ショット発射
        public void Shot()
        {
            // 空いている場所を探す
            int i = 0;
            // Only slots 0 to SHOT_MAX-1 are scanned; when all of them are taken the loop ends and
            // nothing is fired.
            do
            {
                // 見つかったらそこにショットカレンをセットして終了
                if (ShotFlg[i] == 0)
                {
                    // ショットカレンフラグを立てる
                    ShotFlg[i] = 1;
                    // 空のオブジェクトを作る
                    objShot[i] = new Shot();
                    // 画面に出現して欲しい場所にセットする
                    // X座標　＋29は矢印が自機の先端から出るようにするため
                    objShot[i].X = checked(this.X + 29);
                    // Y座標　真ん中の位置から
                    objShot[i].Y = checked((int)Round(this.Y + this.Height / 2.0));
                    break;
                }

                i = checked(i + 1);
            }
            while (i < SHOT_MAX);
        }

        // カレンさんをぐるぐるさせる
        public void Rotate()
        {
            // At 15 degrees per call the angle is exactly 360 after 24 calls, so only the 25th
            // call (375) sets out, and the spin lasts 25 frames.
            this.cNowAngle = checked(this.cNowAngle + 15);
            if (this.cNowAngle > 360)
            {
                @out = 1;
            }
        }

        // カレンさんの回転
        public void RDraw()
        {
            // 支配人達 座標, 拡大率(大きさ)
            EDrawR(this.X, this.Y, 1.0, Radian(this.cNowAngle), karenHnd);
        }

        // カレンさんの角度のリセット
        public void Reset()
        {
            @out = 0;
            // Clearing out as well as the angle lets the next hit spin a full turn before the
            // round ends.
            this.cNowAngle = 0;
        }
    }
}
