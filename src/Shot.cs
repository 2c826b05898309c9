using DxLibDLL;
using static FlyKarensan.modEasyDxlib;
using static FlyKarensan.modFlyKarensan;

namespace FlyKarensan
{
    // ショットクラス
    public class Shot : Chara
    {
        // デフォルトコンストラクタ
        public Shot()
        {
            // The box is the shot's own 29x5, as the hit check takes it.
            this.Width = SHOT_W;
            this.Height = SHOT_H;
        }

        // 移動して制限をかける
        public void MoveEx(int inIndex, int inX)
        {
            this.Move(inX, 0);

            // Only the right edge is checked, because shots only move right.
            if (checked(this.X + this.Width > screenX + screenW))
            {
                ShotFlg[inIndex] = 0;
            }
        }
    }
}
