namespace Quatevia.ENCC.Aramis
{
    partial class ucImportArcanh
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportArcanh));
            this.lblFichierArcanh = new System.Windows.Forms.Label();
            this.txtParamArcanh = new System.Windows.Forms.TextBox();
            this.btnParamArcanh = new System.Windows.Forms.Button();
            this.ofdParamArcahn = new System.Windows.Forms.OpenFileDialog();
            this.btnImporter = new System.Windows.Forms.Button();
            this.lblTitre = new System.Windows.Forms.Label();
            this.gbParamTrouve = new System.Windows.Forms.GroupBox();
            this.listView1 = new System.Windows.Forms.ListView();
            this.colCoseSA = new System.Windows.Forms.ColumnHeader();
            this.colLibelle = new System.Windows.Forms.ColumnHeader();
            this.colTypeSA = new System.Windows.Forms.ColumnHeader();
            this.lblListeSA = new System.Windows.Forms.Label();
            this.lblStatutValeur = new System.Windows.Forms.Label();
            this.lblStatut = new System.Windows.Forms.Label();
            this.lblFinessValeur = new System.Windows.Forms.Label();
            this.lblFiness = new System.Windows.Forms.Label();
            this.btnClear = new System.Windows.Forms.Button();
            this.gbParamTrouve.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFichierArcanh
            // 
            this.lblFichierArcanh.AutoSize = true;
            this.lblFichierArcanh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFichierArcanh.Location = new System.Drawing.Point(3, 58);
            this.lblFichierArcanh.Name = "lblFichierArcanh";
            this.lblFichierArcanh.Size = new System.Drawing.Size(100, 15);
            this.lblFichierArcanh.TabIndex = 0;
            this.lblFichierArcanh.Text = "Fichier ARCAnH :";
            // 
            // txtParamArcanh
            // 
            this.txtParamArcanh.Location = new System.Drawing.Point(119, 57);
            this.txtParamArcanh.Name = "txtParamArcanh";
            this.txtParamArcanh.Size = new System.Drawing.Size(542, 20);
            this.txtParamArcanh.TabIndex = 1;
            // 
            // btnParamArcanh
            // 
            this.btnParamArcanh.Image = ((System.Drawing.Image)(resources.GetObject("btnParamArcanh.Image")));
            this.btnParamArcanh.Location = new System.Drawing.Point(664, 38);
            this.btnParamArcanh.Name = "btnParamArcanh";
            this.btnParamArcanh.Size = new System.Drawing.Size(42, 38);
            this.btnParamArcanh.TabIndex = 2;
            this.btnParamArcanh.UseVisualStyleBackColor = true;
            this.btnParamArcanh.Click += new System.EventHandler(this.btnParamArcahn_Click);
            // 
            // btnImporter
            // 
            this.btnImporter.Location = new System.Drawing.Point(663, 76);
            this.btnImporter.Name = "btnImporter";
            this.btnImporter.Size = new System.Drawing.Size(85, 23);
            this.btnImporter.TabIndex = 4;
            this.btnImporter.Text = "Enregistrer";
            this.btnImporter.UseVisualStyleBackColor = true;
            this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.Location = new System.Drawing.Point(6, 11);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(310, 20);
            this.lblTitre.TabIndex = 37;
            this.lblTitre.Text = "Import du paramétrage ARCAnH";
            // 
            // gbParamTrouve
            // 
            this.gbParamTrouve.Controls.Add(this.listView1);
            this.gbParamTrouve.Controls.Add(this.lblListeSA);
            this.gbParamTrouve.Controls.Add(this.lblStatutValeur);
            this.gbParamTrouve.Controls.Add(this.lblStatut);
            this.gbParamTrouve.Controls.Add(this.lblFinessValeur);
            this.gbParamTrouve.Controls.Add(this.lblFiness);
            this.gbParamTrouve.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gbParamTrouve.Location = new System.Drawing.Point(3, 116);
            this.gbParamTrouve.Name = "gbParamTrouve";
            this.gbParamTrouve.Size = new System.Drawing.Size(745, 376);
            this.gbParamTrouve.TabIndex = 43;
            this.gbParamTrouve.TabStop = false;
            this.gbParamTrouve.Text = "Paramétrage ARCAnH importé  :";
            // 
            // listView1
            // 
            this.listView1.AutoArrange = false;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colCoseSA,
            this.colLibelle,
            this.colTypeSA});
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(9, 94);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(730, 276);
            this.listView1.TabIndex = 49;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // colCoseSA
            // 
            this.colCoseSA.Text = "Code SA";
            // 
            // colLibelle
            // 
            this.colLibelle.Text = "Libellé";
            // 
            // colTypeSA
            // 
            this.colTypeSA.Text = "Type";
            // 
            // lblListeSA
            // 
            this.lblListeSA.AutoSize = true;
            this.lblListeSA.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblListeSA.Location = new System.Drawing.Point(6, 74);
            this.lblListeSA.Name = "lblListeSA";
            this.lblListeSA.Size = new System.Drawing.Size(80, 15);
            this.lblListeSA.TabIndex = 48;
            this.lblListeSA.Text = "Liste des SA :";
            // 
            // lblStatutValeur
            // 
            this.lblStatutValeur.AutoSize = true;
            this.lblStatutValeur.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblStatutValeur.Location = new System.Drawing.Point(172, 50);
            this.lblStatutValeur.Name = "lblStatutValeur";
            this.lblStatutValeur.Size = new System.Drawing.Size(77, 15);
            this.lblStatutValeur.TabIndex = 46;
            this.lblStatutValeur.Text = "Statut  trouvé";
            // 
            // lblStatut
            // 
            this.lblStatut.AutoSize = true;
            this.lblStatut.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblStatut.Location = new System.Drawing.Point(6, 50);
            this.lblStatut.Name = "lblStatut";
            this.lblStatut.Size = new System.Drawing.Size(44, 15);
            this.lblStatut.TabIndex = 45;
            this.lblStatut.Text = "Statut :";
            // 
            // lblFinessValeur
            // 
            this.lblFinessValeur.AutoSize = true;
            this.lblFinessValeur.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFinessValeur.Location = new System.Drawing.Point(172, 25);
            this.lblFinessValeur.Name = "lblFinessValeur";
            this.lblFinessValeur.Size = new System.Drawing.Size(79, 15);
            this.lblFinessValeur.TabIndex = 44;
            this.lblFinessValeur.Text = "Finess trouvé";
            // 
            // lblFiness
            // 
            this.lblFiness.AutoSize = true;
            this.lblFiness.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblFiness.Location = new System.Drawing.Point(6, 25);
            this.lblFiness.Name = "lblFiness";
            this.lblFiness.Size = new System.Drawing.Size(52, 15);
            this.lblFiness.TabIndex = 43;
            this.lblFiness.Text = "Finess : ";
            // 
            // btnClear
            // 
            this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
            this.btnClear.Location = new System.Drawing.Point(706, 38);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(42, 38);
            this.btnClear.TabIndex = 51;
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // ucImportArcanh
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.gbParamTrouve);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.btnImporter);
            this.Controls.Add(this.btnParamArcanh);
            this.Controls.Add(this.txtParamArcanh);
            this.Controls.Add(this.lblFichierArcanh);
            this.Name = "ucImportArcanh";
            this.Size = new System.Drawing.Size(756, 504);
            this.Load += new System.EventHandler(this.ucImportArcanh_Load);
            this.Enter += new System.EventHandler(this.ucImportArcanh_Enter);
            this.gbParamTrouve.ResumeLayout(false);
            this.gbParamTrouve.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblFichierArcanh;
        private System.Windows.Forms.TextBox txtParamArcanh;
        private System.Windows.Forms.Button btnParamArcanh;
        private System.Windows.Forms.OpenFileDialog ofdParamArcahn;
        private System.Windows.Forms.Button btnImporter;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.GroupBox gbParamTrouve;
        private System.Windows.Forms.Label lblListeSA;
        private System.Windows.Forms.Label lblStatutValeur;
        private System.Windows.Forms.Label lblStatut;
        private System.Windows.Forms.Label lblFinessValeur;
        private System.Windows.Forms.Label lblFiness;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader colCoseSA;
        private System.Windows.Forms.ColumnHeader colLibelle;
        private System.Windows.Forms.ColumnHeader colTypeSA;
        private System.Windows.Forms.Button btnClear;
    }
}
