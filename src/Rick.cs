/*
 * Enemy that moves left by a fixed step each frame and, when allowed to shoot, counts frames down
 * to its next bullet. IntervalSet must run before the first MoveEx so the countdown has a reload
 * value; MoveEx then calls Fire and reloads through IntervalReset. Passing the left edge clears
 * its own RickFlg slot.
 */
using DxLibDLL;
using static FlyKarensan.modEasyDxlib;
using static FlyKarensan.modFlyKarensan;

namespace FlyKarensan
{
    // リッククラス
    public class Rick : Chara
    {
        // メンバ変数
        private int FcanShot;
        /// <summary>
        /// shot_ival is this Rick's reload time in frames, chosen once by IntervalSet; shot_cnt
        /// counts down from it.
        /// </summary>
        private int shot_ival;
        private int shot_cnt;

        // デフォルトコンストラクタ
        public Rick()
        {
        }

        // リックを動かす
        public void MoveEx(int inIndex, int inX)
        {
            // リックを動かす
            this.Move(inX, 0);
            if (this.X < screenX)
            {
                RickFlg[inIndex] = 0;
            }

            // 弾を発射する
            if (this.FcanShot != 0)
            {
                this.shot_cnt = checked(this.shot_cnt - 1);
                if (this.shot_cnt <= 0)
                {
                    this.Fire();
                    this.IntervalReset();
                }
            }
        }

        // 弾を撃つかどうか
        public void SetCanShot(int inCanShot)
        {
            // Any nonzero value enables firing; GameMain passes DX.GetRand(1), which is 0 or 1.
            FcanShot = inCanShot;
        }

        // 弾を撃つまでの時間をセット
        public void IntervalSet()
        {
            // DX.GetRand(n) returns 0 to n inclusive, so the interval is 40 to 60 frames.
            this.shot_ival = checked(E_RAPID_MIN + DX.GetRand(E_RAPID_MAX - E_RAPID_MIN));
            this.IntervalReset();
        }

        // 弾を撃つまでの時間の再取得
        public void IntervalReset()
        {
            this.shot_cnt = this.shot_ival;
        }

        // 弾を撃つ
        public void Fire()
        {
            int i;

            // 空いている場所を探す
            i = 0;
            do
            {
                // 見つかったらそこに弾をセットして終了
                if (balFlg[i] == 0)
                {
                    // The bullet starts at the Rick's top-left corner and is aimed at Karen's
                    // centre at that moment; if all BALLET_MAX slots are busy, nothing is fired.
                    objBallet[i] = new Ballet();

                    // 位置をそのまま
                    objBallet[i].SetPos(this.X, this.Y);

                    // 方向設定
                    objBallet[i].SetDir();

                    // あったという印を付ける
                    balFlg[i] = 1;

                    break;
                }

                i = checked(i + 1);
            }
            while (i < BALLET_MAX);
        }
    }
}
