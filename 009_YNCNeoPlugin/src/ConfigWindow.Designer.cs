namespace YNC_NeoPlugin
{
    partial class ConfigWindow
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
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.Version = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.RubiDicGrid = new System.Windows.Forms.DataGridView();
            this.RubiDicSet = new System.Data.DataSet();
            this.RubiDicTable = new System.Data.DataTable();
            this.WordColumn = new System.Data.DataColumn();
            this.ReadingColumn = new System.Data.DataColumn();
            this.RubyColumn = new System.Data.DataColumn();
            ((System.ComponentModel.ISupportInitialize)(this.RubiDicGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RubiDicSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RubiDicTable)).BeginInit();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.ForeColor = System.Drawing.Color.White;
            this.button2.Location = new System.Drawing.Point(258, 330);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(102, 34);
            this.button2.TabIndex = 41;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(137, 330);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(94, 34);
            this.button1.TabIndex = 40;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Version.ForeColor = System.Drawing.Color.White;
            this.Version.Location = new System.Drawing.Point(12, 300);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(87, 15);
            this.Version.TabIndex = 2;
            this.Version.Text = "Version 1.00";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(380, 12);
            this.label1.TabIndex = 3;
            this.label1.Text = "ユーザールビ辞書：単語(MeCabの分かち書き)・読み(ひらがな)・表示するルビ";
            // 
            // RubiDicGrid
            // 
            this.RubiDicGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.RubiDicGrid.DataMember = "RubiDic";
            this.RubiDicGrid.DataSource = this.RubiDicSet;
            this.RubiDicGrid.Location = new System.Drawing.Point(12, 30);
            this.RubiDicGrid.Name = "RubiDicGrid";
            this.RubiDicGrid.Size = new System.Drawing.Size(476, 260);
            this.RubiDicGrid.TabIndex = 4;
            // 
            // RubiDicSet
            // 
            this.RubiDicSet.DataSetName = "RubiDicSet";
            this.RubiDicSet.Tables.AddRange(new System.Data.DataTable[] {
            this.RubiDicTable});
            // 
            // RubiDicTable
            // 
            this.RubiDicTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.WordColumn,
            this.ReadingColumn,
            this.RubyColumn});
            this.RubiDicTable.TableName = "RubiDic";
            // 
            // WordColumn
            // 
            this.WordColumn.ColumnName = "Word";
            // 
            // ReadingColumn
            // 
            this.ReadingColumn.ColumnName = "Reading";
            // 
            // RubyColumn
            // 
            this.RubyColumn.ColumnName = "Ruby";
            // 
            // ConfigWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(49)))), ((int)(((byte)(49)))));
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(500, 376);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.RubiDicGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConfigWindow";
            this.Text = "設定";
            ((System.ComponentModel.ISupportInitialize)(this.RubiDicGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RubiDicSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RubiDicTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        public System.Windows.Forms.Label Version;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView RubiDicGrid;
        public System.Data.DataSet RubiDicSet;
        private System.Data.DataTable RubiDicTable;
        private System.Data.DataColumn WordColumn;
        private System.Data.DataColumn ReadingColumn;
        private System.Data.DataColumn RubyColumn;
    }
}
