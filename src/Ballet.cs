using DxLibDLL;
using System;
using static FlyKarensan.modEasyDxlib;
using static FlyKarensan.modFlyKarensan;
using static System.Math;

namespace FlyKarensan
{
    // 弾クラス
    public class Ballet : Chara
    {
        // メンバ変数
        private int fVX;
        private int fVY;

        // デフォルトコンストラクタ
        public Ballet()
        {
            // The box is 13x13, as SetDir and the hit check take it, so the edge checks in MoveEx
            // use the bullet's own size.
            this.Width = BALLET_W;
            this.Height = BALLET_H;
        }

        // Fire弾の移動方向を決める
        public void SetDir()
        {
            // The centres of the 13x13 bullet and of Karen are taken at the moment of firing, so
            // the bullet flies straight and does not follow her afterwards.
            int bX = checked((int)Round(this.X + BALLET_W / 2.0));
            int bY = checked((int)Round(this.Y + BALLET_H / 2.0));
            int kX = checked((int)Round(objKaren.X + objKaren.Width / 2.0));
            int kY = checked((int)Round(objKaren.Y + objKaren.Height / 2.0));
            int bwX = checked(kX - bX);
            int bwY = checked(kY - bY);
            // Dividing by the distance keeps the speed near 6 per frame in any direction. For
            // example, an offset of (-300, 40) has a length of about 302.7, which rounds to a
            // velocity of (-6, 1).
            double kyori = Sqrt(checked(bwX * bwX + bwY * bwY));
            // A bullet fired from Karen's own centre has no direction, so it stays where it is.
            if (kyori == 0)
            {
                return;
            }
            this.fVX = checked((int)Round(bwX / kyori * BALLET_SPEED));
            this.fVY = checked((int)Round(bwY / kyori * BALLET_SPEED));
        }
        
        // Fire弾の位置を決める
        public void SetPos(int inX, int inY)
        {
            this.X = inX;
            this.Y = inY;
        }

        // Fire弾を動かす
        public void MoveEx(int inId)
        {
            // 指定された速度で移動する
            this.Move(this.fVX, this.fVY);

            // 自分のコントロールが画面外に出たら非表示にする
            if (this.X < screenX)
            {
                // Leaving any screen edge frees the slot. The object stays in objBallet until the
                // slot is reused or cleared.
                balFlg[inId] = 0;
            }

            if (this.X + this.Width > screenX + screenW)
            {
                balFlg[inId] = 0;
            }

            if (this.Y < screenY)
            {
                balFlg[inId] = 0;
            }

            if (this.Y + this.Height > screenY + screenH)
            {
                balFlg[inId] = 0;
            }
        }
    }
}
