/*
 * Borderless overlay form that paints a coloured highlight around a focus rectangle, while
 * anything left in its background colour shows through. A caller sets MaxRec (the whole visible
 * area) and CalcRec (the focus area), then calls UpdateRange with a colour and a SpotLightType.
 * Each call clears the previous drawing and paints a row band, a column band, or by default four
 * pieces around the focus. Positions are taken relative to MaxRec's top-left corner, so both
 * rectangles must use the same coordinate space.
 */
namespace Library.Forms
{
    /// <summary>
    /// 聚光灯蒙版窗体
    /// 用于在Excel工作表中创建聚光灯效果，突出显示特定区域
    /// </summary>
    public class frmMask : System.Windows.Forms.Form
    {
        /// <summary>
        /// 最大矩形区域
        /// 表示整个工作表可见区域的矩形
        /// </summary>
        private System.Drawing.Rectangle maxRec;

        /// <summary>
        /// 计算矩形区域
        /// 表示聚光灯实际照射区域的矩形（焦点区域）
        /// </summary>
        private System.Drawing.Rectangle calcRec;

        /// <summary>
        /// 窗体设计器组件
        /// Windows窗体设计器必需的组件容器
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 构造函数
        /// 初始化聚光灯蒙版窗体
        /// </summary>
        public frmMask()
        {
            this.InitializeComponent();
            this.SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            // Pixels in BackColor become transparent, so any area that UpdateRange only clears
            // stays see-through.
            this.TransparencyKey = this.BackColor;
        }

        /// <summary>
        /// 最大矩形区域属性
        /// </summary>
        public System.Drawing.Rectangle MaxRec
        {
            get { return this.maxRec; }
            set { this.maxRec = value; }
        }

        /// <summary>
        /// 计算矩形区域属性
        /// </summary>
        public System.Drawing.Rectangle CalcRec
        {
            get { return this.calcRec; }
            set { this.calcRec = value; }
        }

        /// <summary>
        /// 更新聚光灯范围
        /// 根据聚光灯类型绘制遮罩区域
        /// </summary>
        /// <param name="color">聚光灯颜色</param>
        /// <param name="type">聚光灯类型</param>
        internal void UpdateRange(System.Drawing.Color color, Library.Excel.SpotLight.SpotLightType type)
        {
            // While MaxRec is still Empty nothing is cleared or drawn, so the previous drawing
            // stays on screen.
            if (this.MaxRec != System.Drawing.Rectangle.Empty)
            {
                // One graphics per update, released when the drawing is done.
                using (System.Drawing.Graphics graphics = this.CreateGraphics())
                {
                    // Clearing to BackColor wipes the last highlight; the key is reapplied so the
                    // cleared area stays transparent.
                    graphics.Clear(this.BackColor);
                    this.TransparencyKey = this.BackColor;

                    if (type == Library.Excel.SpotLight.SpotLightType.FillRow) // 填充行遮罩
                    {
                        // Example: MaxRec (100, 50, 800, 600) and CalcRec (300, 200, 80, 20) give
                        // a band at x 0, y 150, 1180 wide and 20 high, running along the focus
                        // row.
                        graphics.FillRectangle(new System.Drawing.SolidBrush(color), new System.Drawing.Rectangle(0, (this.CalcRec.Top - this.MaxRec.Top), this.MaxRec.Width + this.CalcRec.Right, this.CalcRec.Height));
                        return;
                    }

                    if (type == Library.Excel.SpotLight.SpotLightType.FillColumn) // 填充列遮罩
                    {
                        // With the same values the band is at x 200, y -50, 80 wide and 1120 high,
                        // running down the focus column.
                        graphics.FillRectangle(new System.Drawing.SolidBrush(color), new System.Drawing.Rectangle((this.CalcRec.Left - this.MaxRec.Left), -this.MaxRec.Top, this.CalcRec.Width, this.MaxRec.Height + this.CalcRec.Bottom));
                        return;
                    }

                    // 默认遮罩效果：绘制四个矩形区域
                    graphics.FillRectangle(new System.Drawing.SolidBrush(color), new System.Drawing.Rectangle((this.CalcRec.Left - this.MaxRec.Left), -this.MaxRec.Top, this.CalcRec.Width, this.CalcRec.Top));
                    // Together with the piece above, four pieces are painted and the focus itself
                    // is left clear. With the example values they are: above (200, -50, 80, 200),
                    // right (280, 150, 600, 20), below (200, 170, 80, 430) and left (0, 150, 200,
                    // 20). The unpainted gap is (200, 150, 80, 20).
                    graphics.FillRectangle(new System.Drawing.SolidBrush(color), new System.Drawing.Rectangle((this.CalcRec.Right - this.MaxRec.Left), (this.CalcRec.Top - this.MaxRec.Top), (this.MaxRec.Right - this.CalcRec.Left), this.CalcRec.Height));
                    graphics.FillRectangle(new System.Drawing.SolidBrush(color), new System.Drawing.Rectangle((this.CalcRec.Left - this.MaxRec.Left), (this.CalcRec.Bottom - this.MaxRec.Top), this.CalcRec.Width, this.MaxRec.Bottom - this.CalcRec.Bottom));
                    graphics.FillRectangle(new System.Drawing.SolidBrush(color), new System.Drawing.Rectangle(0, (this.CalcRec.Top - this.MaxRec.Top), this.CalcRec.Left - this.MaxRec.Left, this.CalcRec.Height));
                }
            }
        }

        /// <summary>
        /// 窗体加载事件处理方法
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        private void Form1_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">true表示释放托管和非托管资源；false只释放非托管资源</param>
        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose (disposing true); the base form
            // is disposed either way.
            if ((disposing && ((this.components != null))))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Windows窗体设计器支持所需的方法
        /// 该方法的内容由代码编辑器修改
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(267, 150);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Margin = new System.Windows.Forms.Padding(1, 1, 1, 1);
            Name = "Spotlight";
            Text = "Spotlight";
            Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);
        }
    }
}
