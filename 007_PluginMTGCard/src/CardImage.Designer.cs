namespace Plugin_MTGCard
{
    partial class CardImage
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.CardImageView = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.CardImageView)).BeginInit();
            this.SuspendLayout();
            // 
            // CardImageView
            // 
            this.CardImageView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CardImageView.ErrorImage = null;
            this.CardImageView.InitialImage = null;
            this.CardImageView.Location = new System.Drawing.Point(0, 0);
            this.CardImageView.Name = "CardImageView";
            this.CardImageView.Size = new System.Drawing.Size(184, 261);
            this.CardImageView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.CardImageView.TabIndex = 0;
            this.CardImageView.TabStop = false;
            // 
            // CardImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Lime;
            this.ClientSize = new System.Drawing.Size(184, 261);
            this.Controls.Add(this.CardImageView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "CardImage";
            this.Text = "Card Image";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CardImage_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.CardImageView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.PictureBox CardImageView;
    }
}
