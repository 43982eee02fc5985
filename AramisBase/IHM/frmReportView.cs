/*
 * Report window that shows one table of a supplied DataSet in a read-only grid, with a link to the
 * full HTML report. The caller sets ModuleRapport, DataSetXml, NomDataTable and Nomfichierhtml
 * before showing it, because OnLoad reads them once to set the title, bind the grid and decide
 * whether the link is shown.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Affiche les lignes d'un rapport (une table d'un DataSet) et ouvre son rapport HTML complet.
    /// </summary>
    public class frmReportView : Form
    {
        /// <summary>Module qui produit le rapport.</summary>
        public enum Module
        {
            ImportPMSI,
            ImportFichier
        }

        private readonly DataGridView _grille;
        private readonly LinkLabel _lienHtml;

        public frmReportView()
        {
            Text = "Rapport";
            ClientSize = new Size(900, 500);
            StartPosition = FormStartPosition.CenterParent;

            _grille = new DataGridView();
            _grille.Dock = DockStyle.Fill;
            _grille.ReadOnly = true;
            _grille.AllowUserToAddRows = false;
            _grille.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            _lienHtml = new LinkLabel { Text = "Ouvrir le rapport complet", Location = new Point(8, 10), AutoSize = true };
            _lienHtml.LinkClicked += lienHtml_LinkClicked;
            Button btnFermer = new Button { Text = "Fermer", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel bas = new Panel { Dock = DockStyle.Bottom, Height = 30, Padding = new Padding(4) };
            bas.Controls.Add(_lienHtml);
            bas.Controls.Add(btnFermer);
            CancelButton = btnFermer;

            // The bottom panel is added last, so it is docked first, and the grid fills the space
            // above it.
            Controls.Add(_grille);
            Controls.Add(bas);
        }

        public Module ModuleRapport { get; set; }

        /// <summary>Rapport HTML complet.</summary>
        public FileInfo Nomfichierhtml { get; set; }

        public DataSet DataSetXml { get; set; }

        /// <summary>Table du DataSet affichée.</summary>
        public string NomDataTable { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Any module other than ImportPMSI gets the file-error title.
            Text = ModuleRapport == Module.ImportPMSI ? "Anomalies de l'import PMSI" : "Rapport d'erreurs du fichier";
            // If the set is null or has no table of that name, the grid stays empty and no error
            // is raised.
            if (DataSetXml != null && DataSetXml.Tables.Contains(NomDataTable))
            {
                _grille.DataSource = DataSetXml.Tables[NomDataTable];
            }
            // Whether the file exists is checked only here at load time. The link stays hidden
            // when no file was given.
            _lienHtml.Visible = Nomfichierhtml != null && Nomfichierhtml.Exists;
        }

        private void lienHtml_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the file with the program associated with its type. Any failure is
                // reported in a message box instead of being thrown.
                Process.Start(Nomfichierhtml.FullName);
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError("Rapport", "Le rapport " + Nomfichierhtml.FullName + " ne peut pas être ouvert : " + ex.Message);
            }
        }
    }
}
