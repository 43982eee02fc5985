/*
 * Prepares the output files of the current establishment and either sends them to the platform or
 * writes them as an archive to a folder the user picks. Entering the control reads the PMSI
 * environment from the database and gets the application signature from the parent form. It then
 * builds the transmission service, checks that earlier steps are complete and lists the imported
 * files. The two buttons depend on `_transSrv` and `_signatureAppli` having been set on entry.
 * Both buttons pass through `ControlerSignaturePMSI`, which loads the platform's archive signature
 * into `_srvImporter` that `GenererFichiersSortie` then receives.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using Quatevia.ENCC.AramisBase;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.IHM;
using System.Diagnostics;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.IO;
using Zip = Quatevia.Outils.ZipLib;
using SERVICE = Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ControlIntegrite;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis
{
	public partial class ucTransmission : ucBase
	{
        #region CHAMPS PRIVES

        /// <summary>
        /// Created on each entry into the control and stays null until then, so both button
        /// handlers rely on the Enter handler having run first.
        /// </summary>
        private TransmissionBaseSrv _transSrv;
        private Quatevia.ENCC.AramisBase.SERVICE.EtapeSrv _srvEtape = new Quatevia.ENCC.AramisBase.SERVICE.EtapeSrv();
        private ImporterSrv _srvImporter = new ImporterSrv();
        private string _signatureAppli = string.Empty;
        private string _signatureArchive = string.Empty;
        /// <summary>
        /// Upper-cased on entry so the "DEVEL" and "VALID" comparisons in `ControlerSignaturePMSI`
        /// match whatever case the database stores; empty means no environment is named.
        /// </summary>
        private string _environnmentPMSI = "";

        #endregion CHAMPS PRIVES

        #region INITIALISATION

        public ucTransmission()
		{
			InitializeComponent();
		}

        private void ucTransmission_Load(object sender, EventArgs e)
        {
        }

        private void ucTransmission_Enter(object sender, EventArgs e)
        {
            try
            {
                // Re-read on every Enter rather than once at load, so a change of establishment or
                // parameters between visits is picked up.
                _environnmentPMSI = new ParamSrv().ObtenirEnvironnementPMSI().ToUpper();
                // j'initialise les srv en fonction de l'environnement présent dans la base de donnée
                _signatureAppli = ((frmAramis)ParentForm).CalcCtlVersion(_environnmentPMSI);

                string messageProbleme;
                bool visiteEtape;

                // Pour les périodes de test
                if (SERVICE.Etat.EtabEnCours.PeriodeModeTest == true)
                {
                    // A test period builds the service from the fixed label "PeriodeTest" instead
                    // of the application signature.
                    _transSrv = new TransmissionBaseSrv("PeriodeTest");
                }
                else
                {
                    _transSrv = new TransmissionBaseSrv(_signatureAppli);
                }

                // For example, environment "VALID" gives "Transmission vers la plateforme -
                // VALID"; an empty environment leaves the plain title.
                lblTitre.Text = "Transmission vers la plateforme" + (string.IsNullOrEmpty(_environnmentPMSI) ? "" : " - " + _environnmentPMSI);

                #region SI LES ETAPES PRECEDATES NE SONT PAS ALLEES JUSQU'AU BOUT
                // On affiche le message d'erreur
                messageProbleme = _srvEtape.GererMessageEtape(EnumEtape.TransmissionBase);
                // A non-empty result lists the missing earlier steps; the file list is then not
                // loaded and the message is shown after the region.
                if (messageProbleme != string.Empty)
                {
                    messageProbleme = "Pour activer l'étape Transmission vers la plateforme, les étapes suivantes doivent être réalisées :" + "\n" + messageProbleme;
                }
                else
                {
                    ChargerListeFichier();

                    visiteEtape = false;

                    StackTrace oStackTrace = new StackTrace();

                    // The buttons are enabled and the import check runs only when a frame of the
                    // current call stack mentions `trvMenu_NodeMouseClick`, that is when the user
                    // reached this step from the menu tree; focus arriving by another path returns
                    // early and leaves the buttons as they were.
                    foreach (StackFrame sf in oStackTrace.GetFrames())
                    {
                        if (sf.ToString().IndexOf("trvMenu_NodeMouseClick") >= 0)
                            visiteEtape = true;
                    }

                    if (!visiteEtape)
                        return;

                    btnTransmettre.Enabled = true;
                    btnExporter.Enabled = true;

                    _srvEtape.RecupererEtape(EnumEtape.TransmissionBase);

                    _srvEtape.RecupererEtape(EnumEtape.ImportsPMSI);

                    bool fichierNonImporter = false;
                    string messageFichierNonImporter = "Les fichiers suivants n'ont pas été importés ou comportent des erreurs bloquantes :\n";

                    // Each file still waiting to be imported adds a line to the warning, and any
                    // single one is enough to show it; the buttons stay enabled either way.
                    List<FichierImport> listeFichier = new FichierImportSrv().RecupererListeFichierAImporter();

                    foreach (FichierImport fichier in listeFichier)
                    {
                        messageFichierNonImporter += "- " + fichier.TitreFichier + "\n";
                        fichierNonImporter = true;
                    }

                    if (fichierNonImporter)
                    {
                        MessageEnc.MessageInfo("Transmission vers la plateforme indisponible", messageFichierNonImporter);
                    }
                }
                #endregion SI LES ETAPES PRECEDATES NE SONT PAS ALLEES JUSQU'AU BOUT

                // Shown here, outside the region, so it appears only for the missing-steps case
                // set above.
                if (messageProbleme != string.Empty) MessageEnc.MessageInfo("Transmission vers la plateforme indisponible", messageProbleme);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }
        #endregion INITIALISATION

        #region EVENEMENTS

        /// <summary>
        /// Builds the archive locally; in a test period it is still generated after an
        /// informational message, but it cannot be transmitted.
        /// </summary>
        private void btnExporter_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    string messageExport = string.Empty;

                    if (SERVICE.Etat.EtabEnCours.PeriodeModeTest == true)
                    {
                        messageExport = "Vous avez choisi Période de test " + SERVICE.Etat.EtabEnCours.Annee + ", votre archive sera générée mais ne pourra pas être transmise sur la plateforme.";
                        MessageEnc.MessageInfo("Export des données", messageExport);
                    }

                    FolderBrowserDialog oFolderBrowser = new FolderBrowserDialog();
                    // The dialog opens on the last save folder, and the chosen folder is stored
                    // back so the next export, the success message and the folder opened at the
                    // end all use it.
                    oFolderBrowser.SelectedPath = SERVICE.Etat.EtabEnCours.RepSauvegarde;


                    if (oFolderBrowser.ShowDialog() == DialogResult.OK)
                    {
                        SERVICE.Etat.EtabEnCours.RepSauvegarde = oFolderBrowser.SelectedPath;

                        // The signature check is skipped only for a test period; a null flag is
                        // treated like a normal period.
                        if ((SERVICE.Etat.EtabEnCours.PeriodeModeTest == false || SERVICE.Etat.EtabEnCours.PeriodeModeTest == null))
                        {
                            if (!ControlerSignaturePMSI())
                                return;
                        }

                        // The archive path comes from the transmission service, and an existing
                        // file is overwritten only after the user confirms.
                        if (File.Exists(_transSrv.FichierExportZip.FullName))
                        {
                            if (!MessageEnc.MessageAsk("Exportation sur la plateforme", "Une archive existe déjà sur cet emplacement. Voulez vous continuer ?"))
                                return;
                        }

                        Cursor.Current = Cursors.WaitCursor;
                        Service.FicSortieSrv fSrv = new Service.FicSortieSrv();
                        // Loads the PMSI information again so `SignatureArchivePMSI` is filled
                        // even when the signature check above was skipped.
                        _srvImporter.ChargerInfoPMSI(new Periode(string.Empty, SERVICE.Etat.EtabEnCours.PeriodeMois, SERVICE.Etat.EtabEnCours.PeriodeAnnee, SERVICE.Etat.EtabEnCours.PeriodeModeTest.Value));
                        System.Collections.ArrayList lstSortie = fSrv.GenererFichiersSortie(_signatureAppli, _srvImporter.SignatureArchivePMSI);



                        #region ENVOI DE L'EPMSI
                        // The success message appears only when the service reports success, but
                        // the save folder is opened whenever it exists.
                        if (_transSrv.ExporterArchiveEpop(lstSortie))
                        {
                            MessageEnc.MessageInfo("Information", String.Format(Message.EXPORT_OK, _transSrv.FichierExportZip.Name, "\n" + SERVICE.Etat.EtabEnCours.RepSauvegarde));
                        }
                        #endregion ENVOI DE L'EPMSI

                        if (Directory.Exists(SERVICE.Etat.EtabEnCours.RepSauvegarde))
                        {
                            System.Diagnostics.Process.Start(SERVICE.Etat.EtabEnCours.RepSauvegarde);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AfficherErreur(ex);
                }
            }
            finally
            {
                // Restores the cursor on every exit path, including the early returns inside the
                // inner block.
                this.Cursor = Cursors.Default;
            }
        }

		/// <summary>
		/// Sends the output files to the platform; a test period only shows a refusal message and
		/// sends nothing.
		/// </summary>
		private void btnTransmettre_Click(object sender, EventArgs e)
		{
			try
			{

                string messageExport = string.Empty;
                Cursor.Current = Cursors.WaitCursor;

                try
                {

                    if (SERVICE.Etat.EtabEnCours.PeriodeModeTest == true)
                    {
                        messageExport = "Vous avez choisi Période de test" + SERVICE.Etat.EtabEnCours.Annee + ", la transmission sur la plateforme n'est pas autorisée sur cette période de traitement.";
                        MessageEnc.MessageInfo("Transmission sur la plateforme indisponible", messageExport);
                    }
                    else
                    {
                        // Besides checking signatures, this call loads the archive signature
                        // passed to `GenererFichiersSortie` below.
                        if (!ControlerSignaturePMSI())
                            return;
                        // Confirmation de l'envoi
                        if (!String.IsNullOrEmpty(_environnmentPMSI))
                        {
                            // The confirmation is asked only when an environment is named; Cancel
                            // stops before any file is generated.
                            if (MessageBox.Show("Continuez ?", "Transmission sur " + _environnmentPMSI.ToUpper(),
                                                MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                            {
                                return;
                            }

                        }

                        // détermine la liste des fichiers à envoyer
                        Service.FicSortieSrv fSrv = new Service.FicSortieSrv();
                        System.Collections.ArrayList lstSortie = fSrv.GenererFichiersSortie(_signatureAppli, _srvImporter.SignatureArchivePMSI);

                        #region ENVOI DE L'EPMSI
                        _transSrv.EnvoyerEPMSI(lstSortie, _environnmentPMSI.ToUpper());
                        #endregion ENVOI DE L'EPMSI
                    }
                }
                catch (Exception ex)
                {
                    // Rethrown to the outer handler, which displays it after the finally block has
                    // restored the control.
                    throw ex;
                }
                finally
                {
                    // Runs after a send, an early return or an error, so the control is always
                    // left enabled with the default cursor and in front.
                    Enabled = true;
                    Cursor = Cursors.Default;
                    Focus();
                    BringToFront();
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
		}
        #endregion EVENEMENTS

        #region METHODES PRIVEES

        /// <summary>
        /// Returns false when the user declines or the send must be refused; an exception thrown
        /// inside, including the connection problem, goes to `TraiterErreur`, after which the
        /// method returns true.
        /// </summary>
        private bool ControlerSignaturePMSI()
        {
            try
            {
                Periode periode = new Periode(string.Empty, SERVICE.Etat.EtabEnCours.PeriodeMois, SERVICE.Etat.EtabEnCours.PeriodeAnnee, SERVICE.Etat.EtabEnCours.PeriodeModeTest.Value);

                if (!_srvImporter.ChargerInfoPMSI(periode))
                {
                    throw new AramisInfoException("Problème de connexion à la plateforme, veuillez réessayer plus tard");
                }
                else
                {
                    // Les signatures enregistrées en base sont-elles différentes de
                    // celles de la dernière transmission ?
                    string messageInfoPmsi = "";

                    // Compares the signature stored for the establishment with the one of the
                    // platform's last archive loaded just above; if they match, the method returns
                    // true without asking.
                    if (SERVICE.Etat.EtabEnCours.SignaturePmsi != _srvImporter.SignatureArchivePMSI)
                    {
                        // In the DEVEL and VALID environments the user may choose to go on despite
                        // the mismatch; every other environment refuses and asks for the PMSI
                        // archives to be imported again.
                        if (_environnmentPMSI == "DEVEL" ||
                            _environnmentPMSI == "VALID")
                        {
                            messageInfoPmsi = "Les données PMSI importées dans le logiciel ne correspondent pas à la dernière transmission sur l'environnement " + _environnmentPMSI;
                            messageInfoPmsi += "\nVoulez vous continuer la transmission malgré tout?";
                            if (!MessageEnc.MessageAsk("Incohérences données PMSI", messageInfoPmsi))
                            {
                                return false;
                            }

                        }
                        else
                        {
                            messageInfoPmsi = "Veuillez réimporter vos archives PMSI à l'étape « Import des données PMSI » car celles importées dans le logiciel ne correspondent plus à celles transmises sur la plateforme.";
                            MessageEnc.MessageInfo("Transmission plateforme indisponible", messageInfoPmsi);
                            return false;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

            return true;

        }

        /// <summary>
        /// Chargement de la liste des fichiers importés pour la met en forme et les visualiser
        /// </summary>
        private void ChargerListeFichier()
        {
            // Cleared first so that entering the control again does not duplicate rows.
            lvFicTrans.Items.Clear();

            List<FichierImport> listeFichier = new FichierImportSrv().RecupererFichierImporter();

            #region AFFICHAGE LISTVIEW
            // On affiche la liste avec les nouveau enregistrement
            int nbItem = 0;
            ListViewItem itemLvFic = null;
            foreach (FichierImport fi in listeFichier)
            {
                // Only files imported successfully and with a non-zero `Id` are shown.
                if (fi.ImportOK && fi.Id != 0)
                {
                    itemLvFic = new ListViewItem(fi.TitreFichier);
                    itemLvFic.SubItems.Add(fi.NbLignes.ToString());

                    nbItem++;
                    // The counter counts only rows actually added, so shading alternates even when
                    // files are skipped: with three kept files, rows 1 and 3 stay white and row 2
                    // is light blue.
                    if (nbItem % 2 == 0) itemLvFic.BackColor = System.Drawing.Color.LightBlue;

                    lvFicTrans.Items.Add(itemLvFic);
                }
            }

            #endregion AFFICHAGE LISTVIEW
        }

        #endregion METHODES PRIVEES
    }
}
