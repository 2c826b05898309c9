/*
 * Spinning Rick image left where a Rick was shot down; each frame Rotate turns it 30 degrees and
 * frees its own pool slot once a turn is done.
 */
using DxLibDLL;
using System;
using static FlyKarensan.modEasyDxlib;
using static FlyKarensan.modFlyKarensan;

namespace FlyKarensan
{
    // くるくるリッククラス
    public class Kuru2Rick : Chara
    {
        // メンバ変数
        private int cNowAngle;

        // デフォルトコンストラクタ
        public Kuru2Rick()
        {
        }
        
        // リックをくるくるさせる
        public void Rotate(int inIndex)
        {
            this.cNowAngle = checked(this.cNowAngle + 30);
            
            // 30 per call reaches 390 on the 13th call, so GameMain draws it for 12 frames and
            // then nulls it.
            if (this.cNowAngle > 360)
            {
                // 1周回ったら消す
                k2RFlag[inIndex] = 0;
            }
        }

        // リックの回転
        public void RDraw()
        {
            // 支配人達 座標, 拡大率(大きさ)
            EDrawR(this.X, this.Y, 1.0, Radian(this.cNowAngle), rickHnd);
        }

        // リックの角度のリセット
        public void Reset()
        {
            cNowAngle = 0;
        }
    }
}
