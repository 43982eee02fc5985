namespace Quatevia.ENCC.Aramis
{
    partial class ucLogistique
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucLogistique));
            this.lblTitre = new System.Windows.Forms.Label();
            this.fImpLogist7 = new Quatevia.ENCC.AramisBase.IHM.ucImportFichier();
            this.SuspendLayout();
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.Location = new System.Drawing.Point(0, 3);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(237, 20);
            this.lblTitre.TabIndex = 47;
            this.lblTitre.Text = "Logistique dédiée au patient";
            // 
            // fImpLogist7
            // 
            this.fImpLogist7.CheminTextBox = "";
            this.fImpLogist7.EtapeEnCours = Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.FIC_LOGIST7;
            this.fImpLogist7.FichierObligatoire = false;
            this.fImpLogist7.Location = new System.Drawing.Point(0, 35);
            this.fImpLogist7.MethodeImport = null;
            this.fImpLogist7.Name = "fImpLogist7";
            this.fImpLogist7.NomFichierHtml = null;
            this.fImpLogist7.Size = new System.Drawing.Size(727, 82);
            this.fImpLogist7.TabIndex = 49;
            this.fImpLogist7.TitreRapport = null;
            // 
            // ucLogistique
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fImpLogist7);
            this.Controls.Add(this.lblTitre);
            this.Name = "ucLogistique";
            this.Size = new System.Drawing.Size(729, 133);
            this.Load += new System.EventHandler(this.ucLogistique_Load);
            this.Enter += new System.EventHandler(this.ucLogistique_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblTitre;
        private Quatevia.ENCC.AramisBase.IHM.ucImportFichier fImpLogist7;
    }
}
