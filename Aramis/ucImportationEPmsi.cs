/*
 * Imports the PMSI data of the current establishment for a chosen period and records whether the
 * import step is valid. The load handler fills the save-folder box and the period list, and it
 * runs again every time the control gains focus. The import button checks the platform and the
 * access code, empties a working folder, and unzips each geographic establishment's archives into
 * it. It then loads the RPSS and TRA files and builds the LEG error report. The outcome validates
 * or devalidates the step and colours the folder box to match; the period, folder and signature
 * are saved on Etat.EtabEnCours.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.Outils.ZipLib;
using System.Configuration;
using System.IO;
using System.Reflection;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase;
using Quatevia.ENCC.Aramis.Service;


namespace Quatevia.ENCC.Aramis
{
    public partial class ucImportationEPmsi : ucBase
    {
        /// <summary>
        /// Holds the path prefix returned for the archive of the geographic establishment being
        /// processed; "in.zip" and "out.zip" are appended to it.
        /// </summary>
        private string _prefixeficPMSI = "";
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Dataset of LEG errors from the last geographic establishment imported;
        /// AfficherAnomaliesLEG hands it to the report form.
        /// </summary>
        private dsLEG _ctrlLEG;
        private LEGSrv _legSrv;
        private AutreParamSrv _srvParam = new AutreParamSrv();
        private ImporterSrv _srvImporter = new ImporterSrv();
        private EtablissementSrv _srvEtab = new EtablissementSrv();
        private string _repTrav;
        private const string CLE_REP_LAMDA = "REP_ARCHIVE_LAMDA";

        public ucImportationEPmsi()
        {
            InitializeComponent();
            // The working folder is read once here, so it stays tied to the establishment that was
            // current when the control was built.
            _repTrav =  Etat.EtabEnCours.CheminEtablissement;
        }

        /// <summary>Chargement du controle</summary>       
        private void ucImportationEPmsi_Load(object sender, EventArgs e)
        {
            // The title gets the environment name only when one is returned, e.g. year 2015 and
            // environment "X" give "Import des données PMSI 2015 - X".
            string nomEnvironnement = new ParamSrv().ObtenirEnvironnementPMSI();
            lblTitre.Text = "Import des données PMSI " + Etat.EtabEnCours.Annee +
                (string.IsNullOrEmpty(nomEnvironnement) ? "" : " - " + nomEnvironnement);
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // With no saved import folder, the default save folder sits under the user's
                // application-data folder, with one subfolder for MCO establishments and another
                // for all other statuses.
                if (String.IsNullOrEmpty(Etat.EtabEnCours.RepImportPMSI))
                {
                    string pathRacineBase = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    if (Etat.EtabEnCours.Statut == Statut.MCO )
                    {
                        txtRepSauvegarde.Text = pathRacineBase + "\\QUATEVIA\\PapricaExDGF2015\\sauvegarde";
                    }
                    else
                    {
                        txtRepSauvegarde.Text = pathRacineBase + "\\QUATEVIA\\PapricaExOQN2015\\sauvegarde";
                    }
                }
                else
                {
                    txtRepSauvegarde.Text = Etat.EtabEnCours.RepImportPMSI;
                }
                 
                 cbxPeriode.Items.Clear();

                // The current year offers M12, M00 and a test period; any other year offers only a
                // test period for the year after the current one.
                if (Etat.EtabEnCours.Annee  == Convert.ToString(Etat.ANNEE_EN_COURS))
                {
                    cbxPeriode.Items.Add(new Periode("M12 " + Etat.ANNEE_EN_COURS + " validé ARS ",  12, Etat.ANNEE_EN_COURS, false));
                    cbxPeriode.Items.Add(new Periode("M00 " + Etat.ANNEE_EN_COURS, 0, Etat.ANNEE_EN_COURS, false));
                    cbxPeriode.Items.Add(new Periode("Période de test " + Etat.ANNEE_EN_COURS, 0, Etat.ANNEE_EN_COURS, true));
                }
                else
                {
                    cbxPeriode.Items.Add(new Periode("Période de test " + (Etat.ANNEE_EN_COURS + 1), 0, Etat.ANNEE_EN_COURS + 1, true));
                }

                // Reselects the saved period: in test mode only the year and the test flag must
                // match, otherwise the year and the month of a non-test entry.
                for (int i = 0; i < cbxPeriode.Items.Count; i++)
                {
                    Periode per = (Periode)cbxPeriode.Items[i];
                    if (Etat.EtabEnCours.PeriodeModeTest == true && Etat.EtabEnCours.PeriodeModeTest != null)
                    {
                        if (per.Annee == Etat.EtabEnCours.PeriodeAnnee && per.ModeTest)
                        {
                            cbxPeriode.SelectedItem = cbxPeriode.Items[i];
                            break;
                        }
                    }
                    else if (per.Annee == Etat.EtabEnCours.PeriodeAnnee && per.Mois == Etat.EtabEnCours.PeriodeMois && !per.ModeTest)
                    {
                        cbxPeriode.SelectedItem = cbxPeriode.Items[i];
                        break;
                    }
                }
                // With no match, the first entry is chosen, so a period is always selected once
                // loading succeeds.
                if (cbxPeriode.SelectedIndex == -1)
                {
                    cbxPeriode.SelectedIndex = 0;
                }

                // A light green background marks the import step as already valid; white means it
                // is not.
                if (_srvEtape.RecupererEtape(EnumEtape.ImportPMSI).Valide)
                {
                    txtRepSauvegarde.BackColor = Color.FromArgb(192, 255, 192);
                }
                else
                {
                    txtRepSauvegarde.BackColor = Color.White;
                }
            }
            catch (Exception exc)
            {
                AfficherErreur(exc);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>Permet de savoir si l'étape Import PMSI est disponible</summary>
        private void ucImportationEPmsi_Enter(object sender, EventArgs e)
        {
            try
            {
                string statutEtapeDisponible = string.Empty;
                string messageEtapeManquante = "Pour activer l'étape Import PMSI, l'étape suivante doit être réalisée :\n";
                statutEtapeDisponible = _srvEtape.GererMessageEtape(EnumEtape.ImportPMSI);
                // The message only informs: the control is reloaded whether or not a prerequisite
                // step is missing.
                if (statutEtapeDisponible != string.Empty)
                {
                    MessageEnc.MessageError("Etape indisponible", messageEtapeManquante + statutEtapeDisponible);
                }
                // Reloading on every Enter rebuilds the period list. This fires the selection
                // handler again, which may query the platform.
                ucImportationEPmsi_Load(this, new EventArgs());
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }


        /// <summary>Action du bouton qui permet de charger les fichiers PMSi dans la base de données</summary>        
        private void btnImporter_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                string repTraitement;
                string nomFic;
                Periode per = (Periode)cbxPeriode.SelectedItem;
                // Test periods skip the platform checks, so an archive can be imported without
                // having been sent.
                if (!per.ModeTest)
                {
                    if (_srvImporter.ChargerInfoPMSI(per) == false)
                    {
                        MessageEnc.MessageError("Connexion impossible au serveur ePMSI", "Impossible de se connecter au serveur ePMSI.\nVeuillez vérifier les paramétres de connexion à la plateforme via le menu Paramètres." );
                        return;
                    }

                    // The M0 access code is checked only for month 0, when no debugger is
                    // attached, and when the archive signature is not "KO".
                    if (!Debugger.IsAttached && per.Mois == 0 && !per.ModeTest && _srvImporter.SignatureArchivePMSI != "KO")
                    {
                        if (!EtablissementSrv.VerifierCodeM0(txtCodeAcces.Text, _srvImporter.SignatureArchivePMSI))
                        {
                            MessageEnc.MessageError("Code M0 erroné", Message.ERREUR_CODE_ACCES_M0);
                            return;
                        }
                    }
                }

                // Joins the working folder and the REP_PMSI setting with exactly one backslash,
                // e.g. "C:\W\" and "\PMSI\" give "C:\W\PMSI\".
                repTraitement = _repTrav.TrimEnd('\\') + @"\" + ConfigurationManager.AppSettings["REP_PMSI"].TrimStart('\\');
                if (System.IO.Directory.Exists(repTraitement))
                {
                    try
                    {
                        // The folder is deleted recursively so the import starts from an empty
                        // folder. An IOException, such as a file still open, is rethrown with a
                        // hint to close it.
                        System.IO.Directory.Delete(repTraitement, true);
                    }
                    catch (System.IO.IOException exc)
                    {
                        throw new Exception(exc.Message + "\n\nVeuillez le fermer et relancer l'import.");
                    }
                }

                System.IO.Directory.CreateDirectory(repTraitement);

                // The folder and the chosen period are saved on the establishment before any file
                // is read; later failures then clear RepImportPMSI through
                // GererEtapeApresControles.
                Etat.EtabEnCours.RepImportPMSI = txtRepSauvegarde.Text;
                _srvParam.EnregistrerAutreParam(CLE_REP_LAMDA + Etat.EtabEnCours.FINESS + Etat.EtabEnCours.Annee, txtRepSauvegarde.Text);

                Etat.EtabEnCours.PeriodeMois = per.Mois;
                Etat.EtabEnCours.PeriodeAnnee = per.Annee;
                Etat.EtabEnCours.PeriodeModeTest = per.ModeTest;
                _srvEtab.Enregistrer(Etat.EtabEnCours);

                EtablissementGeoSrv srvEtabGeo = new EtablissementGeoSrv();

                _prefixeficPMSI = "";
                // A single LEGSrv serves every geographic establishment, and its ErreurExiste is
                // read only after the loop.
                _legSrv = new LEGSrv(per);
                // With an empty ListEtabGeo the loop does not run, and the success message and
                // step validation still follow.
                foreach (EtablissementGeo etabGeo in Etat.EtabEnCours.ListEtabGeo)
                {
                    // per is passed by ref, so the period used for the file names below is the one
                    // the service leaves in it.
                    _prefixeficPMSI = _srvImporter.RecupereFichierValiderEPmsi(etabGeo.FinessGeo, ref per, etabGeo.SignaturePmsi, etabGeo.NomArchivePMSI, txtRepSauvegarde.Text, "");
                    // Both archives are extracted into the same folder, so the RPSS, TRA and LEG
                    // files are looked up there together.
                    QuateviaZipNetLib quateviaZipLib = new QuateviaZipNetLib();
                    quateviaZipLib.OutputFolder = repTraitement;
                    quateviaZipLib.ZipFileName = _prefixeficPMSI + "in.zip";
                    quateviaZipLib.Unzip();

                    quateviaZipLib = new QuateviaZipNetLib();
                    quateviaZipLib.OutputFolder = repTraitement;
                    quateviaZipLib.ZipFileName = _prefixeficPMSI + "out.zip";
                    quateviaZipLib.Unzip();


                    int mois = per.Mois;

                    if (per.Mois == 0)
                    {
                        // For month 0 the month is read from the third dot-separated part of the
                        // archive file name. For example "G.2015.12." gives 12, a non-numeric part
                        // gives 0, and fewer than three parts throw.
                        int.TryParse(new FileInfo(_prefixeficPMSI).Name.Split('.')[2], out mois);
                    }

                    // E.g. geographic code G, year 2015 and month 12 give "G.2015.12", hence
                    // "G.2015.12.rpss.txt", "G.2015.12.tra" and "G.2015.12.leg".
                    string nomBase = etabGeo.FinessGeo + "." + per.Annee + "." + mois;

                    nomFic = nomBase + ".rpss.txt";
                    string[] sfile = Directory.GetFiles(repTraitement, nomFic);

                    // A missing RPSS or TRA file aborts the whole import, and the catch below
                    // devalidates the step.
                    if (sfile.Length <= 0)
                        throw new Exception(Service.Message.ERREUR_RPSS_FICHIER_INTROUVABLE);
                    RPSSSrv sRpss = new RPSSSrv();
                    // The file path is the working folder and the file name joined as they are,
                    // with no separator added.
                    sRpss.Enregistrer(repTraitement + nomFic);

                    nomFic = nomBase + ".tra";
                    sfile = Directory.GetFiles(repTraitement, nomFic);
                    if (sfile.Length <= 0)
                        throw new Exception(Service.Message.ERREUR_TRA_FICHIER_INTROUVABLE);
                    TRASrv sTra = new TRASrv();
                    sTra.Enregistrer(repTraitement + nomFic);

                    // A test import clears the stored signature; otherwise the signature of the
                    // geographic establishment just processed is kept.
                    if (Etat.EtabEnCours.PeriodeModeTest == true && Etat.EtabEnCours.PeriodeModeTest != null)
                    {
                        Etat.EtabEnCours.SignaturePmsi = String.Empty;
                    }
                    else
                    {
                        Etat.EtabEnCours.SignaturePmsi = etabGeo.SignaturePmsi;
                    }

                    new EtablissementSrv().Enregistrer(Etat.EtabEnCours);
                    // Each pass replaces _ctrlLEG, so after the loop it holds the report of the
                    // last geographic establishment only.
                    _ctrlLEG = _legSrv.GenererRapportErreurLEG(repTraitement + nomBase + ".leg");
                }

                // LEG anomalies do not stop the import; they only extend the message and open the
                // report.
                string message = Message.IMPORT_OK + (_legSrv.ErreurExiste ? "\n\nDes anomalies non bloquantes ont été détectées" : "");
                MessageEnc.MessageInfo("Information", message);
                
                if (_legSrv.ErreurExiste)
                {
                    AfficherAnomaliesLEG();
                }

                // The step is validated first, then the colour is read back from its stored state
                // rather than assumed.
                GererEtapeApresControles(true);
                if (_srvEtape.RecupererEtape(EnumEtape.ImportPMSI).Valide)
                {
                    txtRepSauvegarde.BackColor = Color.FromArgb(192, 255, 192);
                }
                else
                {
                    txtRepSauvegarde.BackColor = Color.White;
                }
            }
            catch (Exception exc)
            {
                // Any failure devalidates the step, clears the saved import folder and whitens the
                // box before the error is shown.
                GererEtapeApresControles(false);
                txtRepSauvegarde.BackColor = Color.White;
                AfficherErreur(exc);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>Affiche les erreurs lors d'un import</summary>
        private void AfficherAnomaliesLEG()
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // A new LEGSrv for the selected period supplies the report file name, while the
                // data come from _ctrlLEG. Before any import in this control instance, _ctrlLEG is
                // still null.
                Periode per = (Periode)cbxPeriode.Items[cbxPeriode.SelectedIndex];
                _legSrv = new LEGSrv(per);
                FileInfo fichier = _legSrv.NomFichierRapport;
                // When the report file is missing or not named, a message replaces the form.
                if (fichier != null && fichier.Exists)
                {
                    frmReportView frmReportview = new frmReportView();
                    frmReportview.ModuleRapport = frmReportView.Module.ImportPMSI;
                    frmReportview.Nomfichierhtml = fichier;
                    frmReportview.DataSetXml = _ctrlLEG;
                    frmReportview.NomDataTable = "ERREUR_LEG";
                    frmReportview.ShowDialog();
                }
                else
                {
                    MessageEnc.MessageInfo("Information", "Pas de rapport à afficher.");
                }
            }
            catch (Exception exd)
            {
                TraiterErreur(exd);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnCheminSauvegarde_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog opens on the folder already typed; on cancel the box keeps its text.
                this.fbdSauvegarde.SelectedPath = this.txtRepSauvegarde.Text;
                if (this.fbdSauvegarde.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtRepSauvegarde.Text = this.fbdSauvegarde.SelectedPath;
                }
                // The remembered path is taken from the dialog. It equals the box text when OK is
                // chosen, and also on cancel because the dialog was set from the box just before.
                if (this.txtRepSauvegarde.Text != String.Empty) { Etat.DernierCheminSelection = fbdSauvegarde.SelectedPath; }
            }
            catch (Exception except)
            {
                AfficherErreur(except);
            }
        }

       private void cbxPeriode_SelectedIndexChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Periode selection = ((Periode)this.cbxPeriode.SelectedItem);
                // The access code is asked only for a non-test M00 period; hiding it also empties
                // it, so no stale code is sent.
                if (selection.Mois == 0 && selection.ModeTest == false)
                {
                    lblCodeAcces.Visible = true;
                    txtCodeAcces.Visible = true;
                }
                else
                {
                    lblCodeAcces.Visible = false;
                    txtCodeAcces.Text = "";
                    txtCodeAcces.Visible = false;
                }


                // Archive information is shown only once the TransmissionPMSI step is valid;
                // otherwise the labels keep their previous state.
                if (_srvEtape.RecupererEtape(EnumEtape.TransmissionPMSI).Valide)
                {
                    if (selection.ModeTest == false)
                    {
                        string messageDernierePeriode = "Nom de la dernière archive PMSI transmise pour la période : ";
                        string nomArchivePMSI = "";

                        // A failed platform query is shown in the label instead of raising an
                        // error, so changing the period still works offline.
                        if (_srvImporter.ChargerInfoPMSI(selection) == false)
                        {
                            lblNomArchivePMSI.Text = messageDernierePeriode + "\nProblème de connexion à la plate-forme e-PMSI, veuillez réessayer plus tard";
                        }
                        else
                        {
                            nomArchivePMSI = _srvImporter.NomArchivePMSI;
                            // An empty name or "KO" shows "Aucune"; any other name is shown as a
                            // pattern, e.g. "N" becomes « N.*.zip ».
                            if (!string.IsNullOrEmpty(nomArchivePMSI) && nomArchivePMSI != "KO")
                            {
                                lblNomArchivePMSI.Text = messageDernierePeriode + "« " + nomArchivePMSI + ".*.zip »";
                            }
                            else
                            {
                                lblNomArchivePMSI.Text = messageDernierePeriode + "Aucune";
                            }
                        }
                        lblNomArchivePMSI.Visible = true;
                        lblPeriodeTest.Visible = false;
                    }
                    else
                    {
                        lblNomArchivePMSI.Visible = false;
                        lblPeriodeTest.Visible = true;
                        lblPeriodeTest.Text = "La période de test permet d'importer une archive PMSI sans l'avoir transmise sur la plateforme." +
                                                                                           "\r\nLes fichiers constituant l'archive doivent être isolés dans un répertoire avant d'être importés." +
                                                                                           "\r\r\nVous avez choisi une période de test, vous ne pourrez pas transmettre vos données sur la plateforme.";
                    }
                }
            }
            catch (Exception exc)
            {
                AfficherErreur(exc);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void lkbRapport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AfficherAnomaliesLEG();
        }


        private void lnkParamEpop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The cast assumes the hosting form is frmAramis; the link is created hidden.
            var principale = (frmAramis)ParentForm;
            principale.OuvrirParametrage();
        }

        /// <summary>
        /// This button is created hidden and writes test files for MCO or other statuses, then
        /// reports completion.
        /// </summary>
        private void btnFicTes_Click(object sender, EventArgs e)
        {
            FichiersTest fiches = new FichiersTest();
            if (Etat.EtabEnCours.Statut == Statut.MCO)
            {
                fiches.CreerFichiersTEST2011_DGF();
            }
            else
            {
                fiches.CreerFichiersTEST2011_OQN();
            }
            MessageBox.Show("FIN");
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
             try
             {
                 // Emptying the folder also devalidates the step, so a cleared path never sits
                 // next to a valid import.
                 this.txtRepSauvegarde.Text = string.Empty;
                 GererEtapeApresControles(false);
                 txtRepSauvegarde.BackColor = Color.White;
             }
             catch (Exception exc)
             {
                 AfficherErreur(exc);
             }
        }

        /// <summary>
        /// Validating only marks the step. Devalidating also clears the saved import folder and
        /// saves the establishment. Errors are handled here with TraiterErreur and never reach the
        /// caller.
        /// </summary>
        private void GererEtapeApresControles(bool EtapeValide)
        {
             try
             {
                 if (EtapeValide)
                 {
                     _srvEtape.ValiderEtape(EnumEtape.ImportPMSI);
                 }
                 else
                 {
                     Etat.EtabEnCours.RepImportPMSI = string.Empty;
                     _srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPMSI);
                     _srvEtab.Enregistrer(Etat.EtabEnCours);
                 }
             }
             catch (Exception exc)
             {
                 TraiterErreur(exc);
             }
        }
    }
}
