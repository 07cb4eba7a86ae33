namespace GeometricalGridTestDriver
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.globalSplitContainer = new System.Windows.Forms.SplitContainer();
			this.OpenButton = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.AutoCorrectButton = new System.Windows.Forms.Button();
			this.globalSplitContainer.Panel1.SuspendLayout();
            this.globalSplitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			
			this.globalSplitContainer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.globalSplitContainer.Location = new System.Drawing.Point(-1, 0);
			this.globalSplitContainer.Name = "globalSplitContainer";
			this.globalSplitContainer.Panel1.Controls.Add(this.AutoCorrectButton);
			this.globalSplitContainer.Panel1.Controls.Add(this.OpenButton);
			this.globalSplitContainer.Panel1.Controls.Add(this.pictureBox1);
			this.globalSplitContainer.Size = new System.Drawing.Size(972, 631);
			this.globalSplitContainer.SplitterDistance = 232;
			this.globalSplitContainer.TabIndex = 0;
			
			// OpenButton
			this.OpenButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.OpenButton.Location = new System.Drawing.Point(4, 4);
			this.OpenButton.Name = "OpenButton";
			this.OpenButton.Size = new System.Drawing.Size(225, 23);
			this.OpenButton.TabIndex = 1;
			this.OpenButton.Text = "Open Image";
			this.OpenButton.UseVisualStyleBackColor = true;
			this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
			
			// PictureBox1
			this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.pictureBox1.Location = new System.Drawing.Point(4, 475);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(226, 153);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			
			// openFileDialog1
			this.openFileDialog1.FileName = "openFileDialog1";
			this.openFileDialog1.FileOk += openFileDialog1_FileOk;
			
			// AutoCorrectButton
			this.AutoCorrectButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.AutoCorrectButton.Location = new System.Drawing.Point(4, 34);
			this.AutoCorrectButton.Name = "AutoCorrectButton";
			this.AutoCorrectButton.Size = new System.Drawing.Size(225, 23);
			this.AutoCorrectButton.TabIndex = 2;
			this.AutoCorrectButton.Text = "Auto Correct";
			this.AutoCorrectButton.UseVisualStyleBackColor = true;
			this.AutoCorrectButton.Click += AutoCorrectButton_Click;
			
			// Form1
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(969, 628);
			this.Controls.Add(this.globalSplitContainer);
			this.Name = "Form1";
			this.Text = "Form1";
			this.globalSplitContainer.Panel1.ResumeLayout(false);
			this.globalSplitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
        }
		private System.Windows.Forms.SplitContainer globalSplitContainer;
		private System.Windows.Forms.Button OpenButton;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button AutoCorrectButton;

        #endregion
    }
}
