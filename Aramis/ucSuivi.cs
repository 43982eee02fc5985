/*
 * A user control for the intervenant follow-up step that hosts two ucImportFichier panels, one for
 * the file record with id Fichier5_Srv.ID_FIC and one for Fichier6_Srv.ID_FIC. The constructor
 * loads each FichierImport record and gives its panel the titles, HTML error report path, import
 * and cancel delegates, and last stored path. When a panel runs an import, the matching
 * ImporterFichier method checks the file through its service, passes the resulting dsControle back
 * to the panel, and writes a synthesis CSV beside the HTML report. Entering the control refreshes
 * which files are mandatory and reports any unmet prerequisite steps.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Quatevia.ENCC.Aramis.Service;
using System.Drawing;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.COMMON;

namespace Quatevia.ENCC.Aramis
{
    public class ucSuivi : ucBase
    {

        #region champs privés
        FichierImportSrv _ficImpSrv = new FichierImportSrv();
        EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Holds the control results of the last import of each file. Both stay null until
        /// ImporterFichier5 or ImporterFichier6 has run.
        /// </summary>
        dsControle _ctrl5 = null, _ctrl6 = null;
        /// <summary>
        /// The step that AnnulerImportFichier validates when every import still checks out.
        /// </summary>
        EnumEtape _etapeEnCours = EnumEtape.SuiviIntervenant;
        Fichier5_Srv _srvFichier5 = new Fichier5_Srv();
        Fichier6_Srv _srvFichier6 = new Fichier6_Srv();
        private enum EnumprefixeFichier
        {
            SUIVI5,
            SUIVI6
        }
        
        #endregion
        #region Constructeur
        public ucSuivi()
        {
            // The same variable serves both panels: it holds the first record while panel 5 is set
            // up, then is reassigned for panel 6.
            FichierImport f;
            InitializeComponent();
            
            try
            {
                f = _ficImpSrv.RecupererFichierImportParId(Fichier5_Srv.ID_FIC);
                fImpSuivi5.TitreFichier = f.TitreFichier;
                fImpSuivi5.TitreRapport = "Résultat de l'import du fichier" + f.Id;
                // The report file sits in the establishment's file folder and is named after the
                // record id, so an id of 7 gives ErreurFichier7.html. The import methods derive
                // the CSV name from this path.
                fImpSuivi5.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + f.Id + ".html");
                fImpSuivi5.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier5);
                fImpSuivi5.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
                fImpSuivi5.FicImport = f;
                fImpSuivi5.TitreRapport = f.TitreFichier;
                fImpSuivi5.CheminTextBox = f.CheminFichier;
                fImpSuivi5.Enabled = true;
                // With no stored path, the report link keeps its default title and colour.
                // Otherwise its title shows the two error counts through LIEN_RAPPORT_ERREUR, and
                // it turns red when NbErreurB is above zero.
                if (!String.IsNullOrEmpty(f.CheminFichier))
                {
                    if (f.NbErreurB > 0)
                        fImpSuivi5.LkbRapportColor = System.Drawing.Color.Red;
                    fImpSuivi5.TitrelkbRapport = String.Format(Quatevia.ENCC.AramisBase.SERVICE.Message.LIEN_RAPPORT_ERREUR, f.NbErreurB, f.NbErreurNB);
                }

                f = _ficImpSrv.RecupererFichierImportParId(Fichier6_Srv.ID_FIC);
                fImpSuivi6.TitreFichier = f.TitreFichier;
                fImpSuivi6.TitreRapport = "Résultat de l'import du fichier" + f.Id;
                fImpSuivi6.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + f.Id + ".html");
                fImpSuivi6.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier6);
                fImpSuivi6.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
                fImpSuivi6.FicImport = f;
                fImpSuivi6.TitreRapport = f.TitreFichier;
                fImpSuivi6.CheminTextBox = f.CheminFichier;
                fImpSuivi6.Enabled = true;
                if (!String.IsNullOrEmpty(f.CheminFichier))
                {
                    if (f.NbErreurB > 0)
                        fImpSuivi6.LkbRapportColor = System.Drawing.Color.Red;
                    fImpSuivi6.TitrelkbRapport = String.Format(Quatevia.ENCC.AramisBase.SERVICE.Message.LIEN_RAPPORT_ERREUR, f.NbErreurB, f.NbErreurNB);
                }
            }
            catch (Exception ex)
            {
                // A failure while loading either record ends setup early, so panel 6 stays
                // unconfigured if panel 5 failed.
                TraiterErreur(ex);
            }
        }
        #endregion
        #region Evenement
        private void ucSuivi_Enter(object sender, EventArgs e)
        {
            string erreur = string.Empty;
            string msg = "Pour activer l'étape Suivi des intervenants, les étapes suivantes doivent être réalisées :\n";
            try
            {
                // The mandatory flags are recomputed on every entry rather than fixed at
                // construction.
                fImpSuivi5.FichierObligatoire = _ficImpSrv.Fic5_HAD_Obligatoire();
                fImpSuivi6.FichierObligatoire = _ficImpSrv.Fic6_HAD_Obligatoire();
                erreur = _srvEtape.GererMessageEtape(EnumEtape.SuiviIntervenant);
                
                // An empty string from GererMessageEtape means no prerequisite is missing.
                // Otherwise its text is appended to the fixed introduction and shown, and entry is
                // not blocked.
                if (erreur != string.Empty)
                {
                    MessageEnc.MessageInfo("Etape indisponible", msg + erreur);
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        #endregion
        #region Méthodes privés
        /// <summary>
        /// Cancel callback shared by both panels. When VerifImportToutOk reports every import
        /// correct, the current step is validated; otherwise the RapportSurvenueEvenement step is
        /// saved as not done.
        /// </summary>
        private void AnnulerImportFichier()
        {
            try
            {
                if (new Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv().VerifImportToutOk())
                    _srvEtape.ValiderEtape(_etapeEnCours);
                else
                    _srvEtape.MAJEtape(new Etape(EnumEtape.RapportSurvenueEvenement, false));
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        private void ImporterFichier5()
        {
            try
            {
                // Checks the file at the path shown in the panel and keeps the result both in
                // _ctrl5 and on the panel.
                _ctrl5 = _srvFichier5.ControleFichierSuivi5(fImpSuivi5.CheminTextBox);
                fImpSuivi5.DsControle = _ctrl5;
                // The CSV path comes from the HTML report path by replacing ".html" with
                // "_SYNTH.csv", so ErreurFichier7.html gives ErreurFichier7_SYNTH.csv in the same
                // folder.
                fImpSuivi5.NomFichierExportCSV = new FileInfo(fImpSuivi5.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                _srvFichier5.GenererCSVStandard (_ctrl5, fImpSuivi5.NomFichierExportCSV.FullName);
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        private void ImporterFichier6()
        {
            try
            {
                // Follows the same sequence as ImporterFichier5, except the check also receives
                // true when AutreParamSrv returns scenario "1" and false for any other value.
                _ctrl6 = _srvFichier6.ControleFichierSuivi6(fImpSuivi6.CheminTextBox, new AutreParamSrv().ObtenirScenario() == "1");
                fImpSuivi6.DsControle = _ctrl6;
                fImpSuivi6.NomFichierExportCSV = new FileInfo(fImpSuivi6.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));
                _srvFichier6.GenererCSVStandard (_ctrl6, fImpSuivi6.NomFichierExportCSV.FullName);
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }
        #endregion
        #region Code généré par le Concepteur de composants

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitre;
        private ucImportFichier fImpSuivi6;
        private ucImportFichier fImpSuivi5;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout places panel 5 above panel 6, ties both to the SuiviIntervenant
        /// step, and attaches the Enter handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSuivi));
            this.lblTitre = new System.Windows.Forms.Label();
            this.fImpSuivi6 = new ucImportFichier();
            this.fImpSuivi5 = new ucImportFichier();
            this.SuspendLayout();
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.Location = new System.Drawing.Point(0, 3);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(366, 20);
            this.lblTitre.TabIndex = 42;
            this.lblTitre.Text = "Suivi des intervenants au domicile du patient";
            // 
            // fImpSuivi6
            // 
            this.fImpSuivi6.BtEnregistrerVisible = true;
            this.fImpSuivi6.CheminTextBox = "";
            this.fImpSuivi6.EtapeEnCours = EnumEtape.SuiviIntervenant;
            this.fImpSuivi6.FichierObligatoire = false;
            this.fImpSuivi6.FicImport = null;
            this.fImpSuivi6.Location = new System.Drawing.Point(0, 135);
            this.fImpSuivi6.MethodeImport = null;
            this.fImpSuivi6.Name = "fImpSuivi6";
            this.fImpSuivi6.NomFichierExportCSV = null;
            this.fImpSuivi6.NomFichierHtml = null;
            this.fImpSuivi6.Size = new System.Drawing.Size(727, 82);
            this.fImpSuivi6.TabIndex = 54;
            this.fImpSuivi6.TitreRapport = null;
            // 
            // fImpSuivi5
            // 
            this.fImpSuivi5.BtEnregistrerVisible = true;
            this.fImpSuivi5.CheminTextBox = "";
            this.fImpSuivi5.EtapeEnCours = EnumEtape.SuiviIntervenant;
            this.fImpSuivi5.FichierObligatoire = false;
            this.fImpSuivi5.FicImport = null;
            this.fImpSuivi5.Location = new System.Drawing.Point(0, 35);
            this.fImpSuivi5.MethodeImport = null;
            this.fImpSuivi5.Name = "fImpSuivi5";
            this.fImpSuivi5.NomFichierExportCSV = null;
            this.fImpSuivi5.NomFichierHtml = null;
            this.fImpSuivi5.Size = new System.Drawing.Size(727, 82);
            this.fImpSuivi5.TabIndex = 53;
            this.fImpSuivi5.TitreRapport = null;
            // 
            // ucSuivi
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fImpSuivi6);
            this.Controls.Add(this.fImpSuivi5);
            this.Controls.Add(this.lblTitre);
            this.Name = "ucSuivi";
            this.Size = new System.Drawing.Size(736, 227);
            this.Enter += new System.EventHandler(this.ucSuivi_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
