/*
 * Lets the user pick an input file, has the screen's MethodeImport delegate check it, then turns
 * the result held in DsControle into an HTML error report, a coloured link to that report, and an
 * update of the screen's step and of the menu colours. MethodeImport must assign DsControle,
 * because GererImportFichier clears it before the call and treats null afterwards as a failed
 * check. NomFichierHtml, EtapeEnCours and FicImport are set by the hosting screen and shared by
 * the import, cancel and report-link paths. Cancelling resets the stored import record to empty
 * and then runs MethodeAnnulerFichier.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Xsl;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Import d'un fichier d'entrée : choix du fichier, contrôle par la méthode de l'écran,
    /// rapport d'erreurs (HTML) et lien vers ce rapport, annulation de l'import.
    /// </summary>
    public class ucImportFichier : UserControl
    {
        /// <summary>Contrôle du fichier ; renseigne DsControle (null en cas d'échec).</summary>
        public delegate void DelegImportFichier();

        /// <summary>Suite donnée par l'écran à l'annulation de l'import.</summary>
        public delegate void DelegAnnulerFichier();

        private readonly Label _lblTitre;
        private readonly TextBox _txtChemin;
        private readonly Button _btnParcourir;
        private readonly Button _btnEnregistrer;
        private readonly Button _btnAnnuler;
        private readonly LinkLabel _lkbRapport;
        /// <summary>
        /// Never null: the TitreFichier setter turns null into an empty string.
        /// </summary>
        private string _titreFichier = string.Empty;
        private bool _fichierObligatoire;

        public ucImportFichier()
        {
            // Fixed layout: the title sits on the first row, the path box and three buttons on the
            // second, and the report link on the third, inside the 727 by 82 control.
            _lblTitre = new Label { Location = new Point(3, 3), Size = new Size(715, 18), Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold) };
            _txtChemin = new TextBox { Location = new Point(3, 25), Size = new Size(495, 20) };
            _btnParcourir = new Button { Text = "...", Location = new Point(502, 24), Size = new Size(32, 23) };
            _btnEnregistrer = new Button { Text = "Enregistrer", Location = new Point(538, 24), Size = new Size(85, 23) };
            _btnAnnuler = new Button { Text = "Annuler l'import", Location = new Point(627, 24), Size = new Size(95, 23) };
            _lkbRapport = new LinkLabel { Location = new Point(3, 52), Size = new Size(715, 18), Visible = false };

            _btnParcourir.Click += btnParcourir_Click;
            _btnEnregistrer.Click += btnEnregistrer_Click;
            _btnAnnuler.Click += btnAnnuler_Click;
            _lkbRapport.LinkClicked += lkbRapport_LinkClicked;

            Controls.AddRange(new Control[] { _lblTitre, _txtChemin, _btnParcourir, _btnEnregistrer, _btnAnnuler, _lkbRapport });
            Size = new Size(727, 82);
        }

        #region Propriétés

        public string TitreFichier
        {
            get { return _titreFichier; }
            set
            {
                // Both this setter and FichierObligatoire rebuild the label, so the two properties
                // can be set in either order.
                _titreFichier = value ?? string.Empty;
                AfficherTitre();
            }
        }

        /// <summary>Titre du rapport d'erreurs.</summary>
        public string TitreRapport { get; set; }

        public string CheminTextBox
        {
            get { return _txtChemin.Text; }
            set { _txtChemin.Text = value; }
        }

        /// <summary>Fichier importé et résultat de son dernier contrôle.</summary>
        public FichierImport FicImport { get; set; }

        public bool FichierObligatoire
        {
            get { return _fichierObligatoire; }
            set
            {
                _fichierObligatoire = value;
                AfficherTitre();
            }
        }

        /// <summary>Etape de l'écran, qui suit le résultat de l'import.</summary>
        public EnumEtape EtapeEnCours { get; set; }

        public bool BtEnregistrerVisible
        {
            get { return _btnEnregistrer.Visible; }
            set { _btnEnregistrer.Visible = value; }
        }

        /// <summary>Rapport d'erreurs HTML.</summary>
        public FileInfo NomFichierHtml { get; set; }

        /// <summary>Synthèse du contrôle en CSV.</summary>
        public FileInfo NomFichierExportCSV { get; set; }

        /// <summary>Résultat du dernier contrôle.</summary>
        public dsControle DsControle { get; set; }

        public DelegImportFichier MethodeImport { get; set; }

        public DelegAnnulerFichier MethodeAnnulerFichier { get; set; }

        public Color LkbRapportColor
        {
            get { return _lkbRapport.LinkColor; }
            set { _lkbRapport.LinkColor = value; }
        }

        /// <summary>Texte du lien vers le rapport d'erreurs ; le lien est affiché dès qu'il a un texte.</summary>
        public string TitrelkbRapport
        {
            get { return _lkbRapport.Text; }
            set
            {
                _lkbRapport.Text = value;
                // Setting an empty or null text hides the link, which is how the cancel path
                // removes it.
                _lkbRapport.Visible = !string.IsNullOrEmpty(value);
            }
        }

        #endregion

        /// <summary>
        /// Contrôle le fichier choisi par la méthode de l'écran, puis écrit son rapport d'erreurs, met à jour le lien
        /// et l'étape de l'écran. Un fichier avec des erreurs bloquantes n'est pas importé.
        /// </summary>
        public void GererImportFichier()
        {
            // A path made only of spaces trims to an empty string and gets the "Vous devez
            // indiquer" message rather than the not-found one; the cursor has not been changed
            // yet, so returning here needs no restore.
            string chemin = CheminTextBox.Trim();
            if (chemin.Length == 0 || !File.Exists(chemin))
            {
                MessageEnc.MessageInfo(TitreFichier, chemin.Length == 0 ? "Vous devez indiquer le fichier à importer." : "Le fichier " + chemin + " est introuvable.");
                return;
            }

            Cursor = Cursors.WaitCursor;
            try
            {
                // Cleared so that a result left over from an earlier run is not mistaken for the
                // new one; btnEnregistrer_Click relies on this by comparing references.
                DsControle = null;
                if (MethodeImport != null)
                {
                    MethodeImport();
                }
                if (DsControle == null)
                {
                    // A null result means the check failed: the link and the step are left as they
                    // were, and the finally block still restores the cursor.
                    return;
                }

                FichierImport resultat = DsControle.FichierEnControl;
                // The stored record is read again by the id of the checked file, so FicImport
                // reflects what the check saved.
                FicImport = new FichierImportSrv().RecupererFichierImportParId(resultat.Id);

                XsltArgumentList parametres = new XsltArgumentList();
                // TitreRapport is used only when it is not null; an empty TitreRapport is kept as
                // the title.
                parametres.AddParam("titre", string.Empty, TitreRapport ?? TitreFichier);
                parametres.AddParam("fichier", string.Empty, chemin);
                parametres.AddParam("nbLignes", string.Empty, resultat.NbLignes.ToString());
                parametres.AddParam("nbErreurB", string.Empty, resultat.NbErreurB.ToString());
                parametres.AddParam("nbErreurNB", string.Empty, resultat.NbErreurNB.ToString());
                // NomFichierHtml must be set by the screen; if it is null, the exception is caught
                // below and shown to the user.
                RapportHtml.Generer(DsControle, NomFichierHtml.FullName, parametres);

                // Red as soon as there is at least one blocking error, for example NbErreurB = 1
                // and NbErreurNB = 0 gives a red link.
                LkbRapportColor = resultat.NbErreurB > 0 ? Color.Red : Color.Blue;
                TitrelkbRapport = string.Format(SERVICE.Message.LIEN_RAPPORT_ERREUR, resultat.NbErreurB, resultat.NbErreurNB);

                EtapeSrv etapeSrv = new EtapeSrv();
                // With blocking errors the step is marked visited but not valid. With none, the
                // step is validated only when VerifImportToutOk agrees; otherwise it is left
                // unchanged.
                if (resultat.NbErreurB > 0)
                {
                    etapeSrv.MAJEtape(new Etape(EtapeEnCours, true, false));
                }
                else if (new FichierImportSrv().VerifImportToutOk())
                {
                    etapeSrv.ValiderEtape(EtapeEnCours);
                }
                // The menu colours are read back from the steps, so they are refreshed after the
                // step update.
                TreeViewMenu.GetInstance().GererAffichageMenu();
            }
            catch (Exception ex)
            {
                // An AramisInfoException, even wrapped in other exceptions, is shown as
                // information rather than as an error.
                MessageEnc.MessageException(ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void AfficherTitre()
        {
            _lblTitre.Text = _titreFichier + (_fichierObligatoire ? " (obligatoire)" : string.Empty);
        }

        private void btnParcourir_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialogue = new OpenFileDialog())
            {
                dialogue.Filter = "Fichiers texte (*.txt;*.csv)|*.txt;*.csv|Tous les fichiers (*.*)|*.*";
                // The dialog opens in the last chosen folder only if that folder still exists.
                if (!string.IsNullOrEmpty(Etat.DernierCheminSelection) && Directory.Exists(Etat.DernierCheminSelection))
                {
                    dialogue.InitialDirectory = Etat.DernierCheminSelection;
                }
                if (dialogue.ShowDialog(this) == DialogResult.OK)
                {
                    CheminTextBox = dialogue.FileName;
                    // Remembered in Etat, so the next browse from any import control starts in the
                    // same folder.
                    Etat.DernierCheminSelection = Path.GetDirectoryName(dialogue.FileName);
                }
            }
        }

        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            // un fichier introuvable n'est pas contrôlé : le résultat précédent reste, sans être annoncé de nouveau
            dsControle precedent = DsControle;
            GererImportFichier();
            // A new result is a non-null DsControle that is a different object from the one held
            // before the call; a failed check leaves null, so no message is shown.
            if (DsControle != null && DsControle != precedent)
            {
                FichierImport resultat = DsControle.FichierEnControl;
                if (resultat.NbErreurB > 0)
                {
                    MessageEnc.MessageError(TitreFichier, "Le fichier comporte " + resultat.NbErreurB + " erreur(s) bloquante(s) : il n'a pas été importé. Consultez le rapport d'erreurs.");
                }
                else
                {
                    MessageEnc.MessageInfo(TitreFichier, "Le fichier a été importé (" + resultat.NbLignes + " lignes, " + resultat.NbErreurNB + " erreur(s) non bloquante(s)).");
                }
            }
        }

        /// <summary>Annule l'import : le fichier n'est plus importé, puis l'écran donne la suite.</summary>
        private void btnAnnuler_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears the path, the report link and the result before the stored record is
                // reset.
                CheminTextBox = string.Empty;
                TitrelkbRapport = string.Empty;
                DsControle = null;
                if (FicImport != null)
                {
                    // Saves the record with an empty path, not imported and zero lines and errors,
                    // then reads it back so FicImport matches what was stored.
                    new FichierImportSrv().EnregistrerFichierImporter(FicImport.Id, string.Empty, false, 0, 0, 0);
                    FicImport = new FichierImportSrv().RecupererFichierImportParId(FicImport.Id);
                }
                if (MethodeAnnulerFichier != null)
                {
                    // The screen's own follow-up runs after the record reset, then the menu is
                    // recoloured from the steps.
                    MethodeAnnulerFichier();
                }
                TreeViewMenu.GetInstance().GererAffichageMenu();
            }
            catch (Exception ex)
            {
                MessageEnc.MessageException(ex);
            }
        }

        private void lkbRapport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // No report exists until a check has written the HTML file.
            if (NomFichierHtml == null || !NomFichierHtml.Exists)
            {
                MessageEnc.MessageInfo("Information", "Pas de rapport à afficher.");
                return;
            }
            using (frmReportView rapport = new frmReportView())
            {
                rapport.ModuleRapport = frmReportView.Module.ImportFichier;
                rapport.Nomfichierhtml = NomFichierHtml;
                rapport.DataSetXml = DsControle;
                // The viewer is given the error-detail table of the last result, which is null
                // after a cancel.
                rapport.NomDataTable = "ERREUR_DETAIL";
                rapport.ShowDialog(this);
            }
        }
    }
}
