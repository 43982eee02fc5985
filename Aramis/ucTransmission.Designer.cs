namespace Quatevia.ENCC.Aramis
{
	partial class ucTransmission
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur de composants

		private void InitializeComponent()
		{
			this.btnTransmettre = new System.Windows.Forms.Button();
			this.btnExporter = new System.Windows.Forms.Button();
			this.lblTitre = new System.Windows.Forms.Label();
			this.gbListeFic = new System.Windows.Forms.GroupBox();
			this.lvFicTrans = new System.Windows.Forms.ListView();
			this.colFichier = new System.Windows.Forms.ColumnHeader();
			this.colNumLigne = new System.Windows.Forms.ColumnHeader();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.gbListeFic.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnTransmettre
			// 
			this.btnTransmettre.Location = new System.Drawing.Point(85, 92);
			this.btnTransmettre.Name = "btnTransmettre";
			this.btnTransmettre.Size = new System.Drawing.Size(101, 23);
			this.btnTransmettre.TabIndex = 0;
			this.btnTransmettre.Text = "Transmettre";
			this.btnTransmettre.UseVisualStyleBackColor = true;
			this.btnTransmettre.Click += new System.EventHandler(this.btnTransmettre_Click);
			// 
			// btnExporter
			// 
			this.btnExporter.Location = new System.Drawing.Point(363, 92);
			this.btnExporter.Name = "btnExporter";
			this.btnExporter.Size = new System.Drawing.Size(101, 23);
			this.btnExporter.TabIndex = 1;
			this.btnExporter.Text = "Exporter";
			this.btnExporter.UseVisualStyleBackColor = true;
			this.btnExporter.Click += new System.EventHandler(this.btnExporter_Click);
			// 
			// lblTitre
			// 
			this.lblTitre.AutoSize = true;
			this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblTitre.Location = new System.Drawing.Point(6, 11);
			this.lblTitre.Name = "lblTitre";
			this.lblTitre.Size = new System.Drawing.Size(172, 20);
			this.lblTitre.TabIndex = 38;
			this.lblTitre.Text = "Transmission vers la plateforme";
			// 
			// gbListeFic
			// 
			this.gbListeFic.Controls.Add(this.lvFicTrans);
			this.gbListeFic.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.gbListeFic.Location = new System.Drawing.Point(10, 45);
			this.gbListeFic.Name = "gbListeFic";
			this.gbListeFic.Size = new System.Drawing.Size(568, 161);
			this.gbListeFic.TabIndex = 44;
			this.gbListeFic.TabStop = false;
			this.gbListeFic.Text = "Récapitulatif des fichiers qui seront transmis :";
			// 
			// lvFicTrans
			// 
			this.lvFicTrans.AutoArrange = false;
			this.lvFicTrans.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.colFichier,
			this.colNumLigne});
			this.lvFicTrans.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.lvFicTrans.FullRowSelect = true;
			this.lvFicTrans.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvFicTrans.Location = new System.Drawing.Point(6, 21);
			this.lvFicTrans.Name = "lvFicTrans";
			this.lvFicTrans.Size = new System.Drawing.Size(556, 129);
			this.lvFicTrans.TabIndex = 49;
			this.lvFicTrans.UseCompatibleStateImageBehavior = false;
			this.lvFicTrans.View = System.Windows.Forms.View.Details;
			// 
			// colFichier
			// 
			this.colFichier.Text = "Fichier";
			this.colFichier.Width = 376;
			// 
			// colNumLigne
			// 
			this.colNumLigne.Text = "Nb de lignes";
			this.colNumLigne.Width = 100;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.btnExporter);
			this.groupBox1.Controls.Add(this.btnTransmettre);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.groupBox1.Location = new System.Drawing.Point(10, 212);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 126);
			this.groupBox1.TabIndex = 47;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Envoi vers la plateforme";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label2.Location = new System.Drawing.Point(292, 24);
			this.label2.Name = "label2";
			this.label2.Padding = new System.Windows.Forms.Padding(8);
			this.label2.Size = new System.Drawing.Size(264, 56);
			this.label2.TabIndex = 3;
			this.label2.Text = "Cliquez sur ce bouton pour constituer\r\nune archive à destination de la plateforme";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Padding = new System.Windows.Forms.Padding(8);
			this.label1.Size = new System.Drawing.Size(264, 56);
			this.label1.TabIndex = 1;
			this.label1.Text = "Cliquez sur ce bouton pour transmettre les\r\ninformations saisies dans ARAMIS ";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ucTransmission
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbListeFic);
			this.Controls.Add(this.lblTitre);
			this.Name = "ucTransmission";
			this.Size = new System.Drawing.Size(585, 353);
			this.Load += new System.EventHandler(this.ucTransmission_Load);
			this.Enter += new System.EventHandler(this.ucTransmission_Enter);
			this.gbListeFic.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button btnTransmettre;
		private System.Windows.Forms.Button btnExporter;
		private System.Windows.Forms.Label lblTitre;
		private System.Windows.Forms.GroupBox gbListeFic;
		private System.Windows.Forms.ListView lvFicTrans;
		private System.Windows.Forms.ColumnHeader colFichier;
		private System.Windows.Forms.ColumnHeader colNumLigne;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
	}
}
