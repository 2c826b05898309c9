/*
 * Base for every on-screen object. It keeps an integer top-left position and a box size, and Move
 * shifts the position by offsets. Draw puts one image at the top-left corner through EDraw.
 * Subclasses build their own movement rules on Move and read X, Y, Width and Height for their edge
 * and hit checks.
 */
using DxLibDLL;
using static FlyKarensan.modEasyDxlib;

namespace FlyKarensan
{
    // キャラクタの上位クラス
    public class Chara
    {
        // メンバ変数
        private int cX;
        private int cY;
        private int cWidth;
        private int cHeight;

        // デフォルトコンストラクタ
        public Chara()
        {
            // With no arguments the object starts at the origin with a 32x32 box, which Karen and
            // Rick keep unless a caller changes it.
            this.cX = 0;
            this.cY = 0;
            this.cWidth = 32;
            this.cHeight = 32;
        }

        // 引数ありのコンストラクタ
        public Chara(int inX, int inY, int inW, int inH)
        {
            this.cX = inX;
            this.cY = inY;
            this.cWidth = inW;
            this.cHeight = inH;
        }

        // プロパティ
        public int X
        {
            get
            {
                return this.cX;
            }
            set
            {
                this.cX = value;
            }
        }

        public int Y
        {
            get
            {
                return this.cY;
            }
            set
            {
                this.cY = value;
            }
        }
        
        public int Width
        {
            get
            {
                return this.cWidth;
            }

            set
            {
                this.cWidth = value;
            }
        }
        
        public int Height
        {
            get
            {
                return this.cHeight;
            }
            set
            {
                this.cHeight = value;
            }
        }
        
        // Mov
        public void Move(int inX, int inY)
        {
            // 移動する
            this.cX = checked(this.cX + inX);
            // Both sums are checked, so an offset that pushes a coordinate past the int range
            // throws OverflowException instead of wrapping.
            this.cY = checked(this.cY + inY);
        }
        
        // Draw
        public void Draw(int inHnd)
        {
            // 画像を表示する
            EDraw(this.cX, this.cY, inHnd);
        }
    }
}
