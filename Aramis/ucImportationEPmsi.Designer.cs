namespace Quatevia.ENCC.Aramis
{
    partial class ucImportationEPmsi
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportationEPmsi));
            this.lblPeriode = new System.Windows.Forms.Label();
            this.cbxPeriode = new System.Windows.Forms.ComboBox();
            this.lblEmplacementFichierSauvegarde = new System.Windows.Forms.Label();
            this.txtRepSauvegarde = new System.Windows.Forms.TextBox();
            this.btnCheminSauvegarde = new System.Windows.Forms.Button();
            this.btnImporter = new System.Windows.Forms.Button();
            this.fbdSauvegarde = new System.Windows.Forms.FolderBrowserDialog();
            this.fbdSauvegardeLamda = new System.Windows.Forms.FolderBrowserDialog();
            this.lblTitre = new System.Windows.Forms.Label();
            this.lblCodeAcces = new System.Windows.Forms.Label();
            this.txtCodeAcces = new System.Windows.Forms.TextBox();
            this.lkRapportLEG = new System.Windows.Forms.LinkLabel();
            this.lnkParamEpop = new System.Windows.Forms.LinkLabel();
            this.lblNomArchivePMSI = new System.Windows.Forms.Label();
            this.lblPeriodeTest = new System.Windows.Forms.Label();
            this.gbInfoPMSI = new System.Windows.Forms.GroupBox();
            this.btnFicTest = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnClearLamda = new System.Windows.Forms.Button();
            this.btnCheminSauvegardeLamda = new System.Windows.Forms.Button();
            this.txtRepSauvegardeLamda = new System.Windows.Forms.TextBox();
            this.labelLamda = new System.Windows.Forms.Label();
            this.gbInfoPMSI.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblPeriode
            // 
            this.lblPeriode.AutoSize = true;
            this.lblPeriode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblPeriode.Location = new System.Drawing.Point(1, 45);
            this.lblPeriode.Name = "lblPeriode";
            this.lblPeriode.Size = new System.Drawing.Size(131, 15);
            this.lblPeriode.TabIndex = 0;
            this.lblPeriode.Text = "Période de traitement :";
            // 
            // cbxPeriode
            // 
            this.cbxPeriode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxPeriode.FormattingEnabled = true;
            this.cbxPeriode.Location = new System.Drawing.Point(149, 43);
            this.cbxPeriode.Name = "cbxPeriode";
            this.cbxPeriode.Size = new System.Drawing.Size(152, 21);
            this.cbxPeriode.TabIndex = 1;
            this.cbxPeriode.SelectedIndexChanged += new System.EventHandler(this.cbxPeriode_SelectedIndexChanged);
            // 
            // lblEmplacementFichierSauvegarde
            // 
            this.lblEmplacementFichierSauvegarde.AutoSize = true;
            this.lblEmplacementFichierSauvegarde.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEmplacementFichierSauvegarde.Location = new System.Drawing.Point(7, 213);
            this.lblEmplacementFichierSauvegarde.Name = "lblEmplacementFichierSauvegarde";
            this.lblEmplacementFichierSauvegarde.Size = new System.Drawing.Size(295, 15);
            this.lblEmplacementFichierSauvegarde.TabIndex = 2;
            this.lblEmplacementFichierSauvegarde.Text = "Emplacement des fichiers de sauvegarde PAPRICA  :";
            // 
            // txtRepSauvegarde
            // 
            this.txtRepSauvegarde.Location = new System.Drawing.Point(10, 232);
            this.txtRepSauvegarde.Name = "txtRepSauvegarde";
            this.txtRepSauvegarde.Size = new System.Drawing.Size(644, 20);
            this.txtRepSauvegarde.TabIndex = 3;
            // 
            // btnCheminSauvegarde
            // 
            this.btnCheminSauvegarde.Image = ((System.Drawing.Image)(resources.GetObject("btnCheminSauvegarde.Image")));
            this.btnCheminSauvegarde.Location = new System.Drawing.Point(660, 216);
            this.btnCheminSauvegarde.Name = "btnCheminSauvegarde";
            this.btnCheminSauvegarde.Size = new System.Drawing.Size(38, 36);
            this.btnCheminSauvegarde.TabIndex = 4;
            this.btnCheminSauvegarde.UseVisualStyleBackColor = true;
            this.btnCheminSauvegarde.Click += new System.EventHandler(this.btnCheminSauvegarde_Click);
            // 
            // btnImporter
            // 
            this.btnImporter.Location = new System.Drawing.Point(660, 258);
            this.btnImporter.Name = "btnImporter";
            this.btnImporter.Size = new System.Drawing.Size(77, 23);
            this.btnImporter.TabIndex = 5;
            this.btnImporter.Text = "Enregistrer";
            this.btnImporter.UseVisualStyleBackColor = true;
            this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(257, 20);
            this.lblTitre.TabIndex = 49;
            this.lblTitre.Text = "Import des données PMSI";
            // 
            // lblCodeAcces
            // 
            this.lblCodeAcces.AutoSize = true;
            this.lblCodeAcces.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCodeAcces.Location = new System.Drawing.Point(372, 45);
            this.lblCodeAcces.Name = "lblCodeAcces";
            this.lblCodeAcces.Size = new System.Drawing.Size(87, 15);
            this.lblCodeAcces.TabIndex = 50;
            this.lblCodeAcces.Text = "Code d'accès :";
            // 
            // txtCodeAcces
            // 
            this.txtCodeAcces.Location = new System.Drawing.Point(464, 43);
            this.txtCodeAcces.MaxLength = 32;
            this.txtCodeAcces.Name = "txtCodeAcces";
            this.txtCodeAcces.Size = new System.Drawing.Size(190, 20);
            this.txtCodeAcces.TabIndex = 51;
            // 
            // lkRapportLEG
            // 
            this.lkRapportLEG.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lkRapportLEG.AutoSize = true;
            this.lkRapportLEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lkRapportLEG.LinkColor = System.Drawing.Color.Blue;
            this.lkRapportLEG.Location = new System.Drawing.Point(11, 258);
            this.lkRapportLEG.Name = "lkRapportLEG";
            this.lkRapportLEG.Size = new System.Drawing.Size(299, 15);
            this.lkRapportLEG.TabIndex = 52;
            this.lkRapportLEG.TabStop = true;
            this.lkRapportLEG.Text = "Synthèse des erreurs du non respect des règles PMSI";
            this.lkRapportLEG.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbRapport_LinkClicked);
            // 
            // lnkParamEpop
            // 
            this.lnkParamEpop.AutoSize = true;
            this.lnkParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkParamEpop.Location = new System.Drawing.Point(7, 425);
            this.lnkParamEpop.Name = "lnkParamEpop";
            this.lnkParamEpop.Size = new System.Drawing.Size(242, 15);
            this.lnkParamEpop.TabIndex = 55;
            this.lnkParamEpop.TabStop = true;
            this.lnkParamEpop.Text = "Paramètres de connexion à la plateforme...";
            this.lnkParamEpop.Visible = false;
            this.lnkParamEpop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkParamEpop_LinkClicked);
            // 
            // lblNomArchivePMSI
            // 
            this.lblNomArchivePMSI.AutoSize = true;
            this.lblNomArchivePMSI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblNomArchivePMSI.Location = new System.Drawing.Point(7, 20);
            this.lblNomArchivePMSI.Name = "lblNomArchivePMSI";
            this.lblNomArchivePMSI.Size = new System.Drawing.Size(337, 15);
            this.lblNomArchivePMSI.TabIndex = 56;
            this.lblNomArchivePMSI.Text = "Nom de la dernière archive PMSI transmise pour la période :";
            // 
            // lblPeriodeTest
            // 
            this.lblPeriodeTest.AutoSize = true;
            this.lblPeriodeTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblPeriodeTest.ForeColor = System.Drawing.Color.Red;
            this.lblPeriodeTest.Location = new System.Drawing.Point(7, 20);
            this.lblPeriodeTest.Name = "lblPeriodeTest";
            this.lblPeriodeTest.Size = new System.Drawing.Size(0, 15);
            this.lblPeriodeTest.TabIndex = 57;
            // 
            // gbInfoPMSI
            // 
            this.gbInfoPMSI.Controls.Add(this.lblNomArchivePMSI);
            this.gbInfoPMSI.Controls.Add(this.lblPeriodeTest);
            this.gbInfoPMSI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbInfoPMSI.Location = new System.Drawing.Point(4, 83);
            this.gbInfoPMSI.Name = "gbInfoPMSI";
            this.gbInfoPMSI.Size = new System.Drawing.Size(650, 112);
            this.gbInfoPMSI.TabIndex = 58;
            this.gbInfoPMSI.TabStop = false;
            this.gbInfoPMSI.Text = "Information :";
            // 
            // btnFicTest
            // 
            this.btnFicTest.Location = new System.Drawing.Point(608, 12);
            this.btnFicTest.Name = "btnFicTest";
            this.btnFicTest.Size = new System.Drawing.Size(63, 19);
            this.btnFicTest.TabIndex = 59;
            this.btnFicTest.Text = "Fic Test";
            this.btnFicTest.UseVisualStyleBackColor = true;
            this.btnFicTest.Visible = false;
            this.btnFicTest.Click += new System.EventHandler(this.btnFicTes_Click);
            // 
            // btnClear
            // 
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.Location = new System.Drawing.Point(699, 216);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(38, 36);
            this.btnClear.TabIndex = 60;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnClearLamda
            // 
            this.btnClearLamda.Image = ((System.Drawing.Image)(resources.GetObject("btnClearLamda.Image")));
            this.btnClearLamda.Location = new System.Drawing.Point(693, 373);
            this.btnClearLamda.Name = "btnClearLamda";
            this.btnClearLamda.Size = new System.Drawing.Size(38, 36);
            this.btnClearLamda.TabIndex = 64;
            this.btnClearLamda.UseVisualStyleBackColor = true;
            this.btnClearLamda.Visible = false;
            // 
            // btnCheminSauvegardeLamda
            // 
            this.btnCheminSauvegardeLamda.Image = ((System.Drawing.Image)(resources.GetObject("btnCheminSauvegardeLamda.Image")));
            this.btnCheminSauvegardeLamda.Location = new System.Drawing.Point(654, 373);
            this.btnCheminSauvegardeLamda.Name = "btnCheminSauvegardeLamda";
            this.btnCheminSauvegardeLamda.Size = new System.Drawing.Size(38, 36);
            this.btnCheminSauvegardeLamda.TabIndex = 63;
            this.btnCheminSauvegardeLamda.UseVisualStyleBackColor = true;
            this.btnCheminSauvegardeLamda.Visible = false;
            // 
            // txtRepSauvegardeLamda
            // 
            this.txtRepSauvegardeLamda.Location = new System.Drawing.Point(4, 389);
            this.txtRepSauvegardeLamda.Name = "txtRepSauvegardeLamda";
            this.txtRepSauvegardeLamda.Size = new System.Drawing.Size(644, 20);
            this.txtRepSauvegardeLamda.TabIndex = 62;
            this.txtRepSauvegardeLamda.Visible = false;
            // 
            // labelLamda
            // 
            this.labelLamda.AutoSize = true;
            this.labelLamda.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelLamda.Location = new System.Drawing.Point(1, 358);
            this.labelLamda.Name = "labelLamda";
            this.labelLamda.Size = new System.Drawing.Size(621, 30);
            this.labelLamda.TabIndex = 61;
            this.labelLamda.Text = "Si un traitement LAMDA a été effectué, veuillez demander à votre DIM les fichiers de sauvegarde  correspondants\r\nEmplacement des fichiers de sauvegarde LAMDA :";
            this.labelLamda.Visible = false;
            // 
            // ucImportationEPmsi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClearLamda);
            this.Controls.Add(this.btnCheminSauvegardeLamda);
            this.Controls.Add(this.txtRepSauvegardeLamda);
            this.Controls.Add(this.labelLamda);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnFicTest);
            this.Controls.Add(this.gbInfoPMSI);
            this.Controls.Add(this.lnkParamEpop);
            this.Controls.Add(this.lkRapportLEG);
            this.Controls.Add(this.txtCodeAcces);
            this.Controls.Add(this.lblCodeAcces);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.btnImporter);
            this.Controls.Add(this.btnCheminSauvegarde);
            this.Controls.Add(this.txtRepSauvegarde);
            this.Controls.Add(this.lblEmplacementFichierSauvegarde);
            this.Controls.Add(this.cbxPeriode);
            this.Controls.Add(this.lblPeriode);
            this.Name = "ucImportationEPmsi";
            this.Size = new System.Drawing.Size(746, 479);
            this.Load += new System.EventHandler(this.ucImportationEPmsi_Load);
            this.Enter += new System.EventHandler(this.ucImportationEPmsi_Enter);
            this.gbInfoPMSI.ResumeLayout(false);
            this.gbInfoPMSI.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblPeriode;
        private System.Windows.Forms.ComboBox cbxPeriode;
        private System.Windows.Forms.Label lblEmplacementFichierSauvegarde;
        private System.Windows.Forms.TextBox txtRepSauvegarde;
        private System.Windows.Forms.Button btnCheminSauvegarde;
        private System.Windows.Forms.Button btnImporter;
        private System.Windows.Forms.FolderBrowserDialog fbdSauvegarde;
        private System.Windows.Forms.FolderBrowserDialog fbdSauvegardeLamda;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.Label lblCodeAcces;
        private System.Windows.Forms.TextBox txtCodeAcces;
        private System.Windows.Forms.LinkLabel lkRapportLEG;
        private System.Windows.Forms.LinkLabel lnkParamEpop;
        private System.Windows.Forms.Label lblNomArchivePMSI;
        private System.Windows.Forms.Label lblPeriodeTest;
        private System.Windows.Forms.GroupBox gbInfoPMSI;
        private System.Windows.Forms.Button btnFicTest;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnClearLamda;
        private System.Windows.Forms.Button btnCheminSauvegardeLamda;
        private System.Windows.Forms.TextBox txtRepSauvegardeLamda;
        private System.Windows.Forms.Label labelLamda;
    }
}
