/*
 * A Windows Forms user control for the home-care charges and UO consumption step
 * (EnumEtape._4HAD_UO). It hosts six ucImportFichier panels. The constructor binds each panel to a
 * FichierImport record fetched by id, an HTML error-report path and an import callback, and all
 * six panels share one cancel callback. Each import callback runs its service's control on the
 * path typed in the panel, hands the resulting dsControle back to the panel and writes a
 * _SYNTH.csv beside the HTML report. A cancel rechecks every import and may validate the step. The
 * export button joins the exported text of files 1 and 3 into one file in a chosen folder, then
 * copies it into the PMSI folder.
 */
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Quatevia.ENCC.Aramis
{
    public class ucChargesDomicile : ucBase
    {
        /// <summary>
        /// Shared by the constructor, which fetches every panel's FichierImport record through it.
        /// </summary>
        FichierImportSrv _ficImpSrv = new FichierImportSrv();
        EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// The step that AnnulerImportFichier validates once every import checks out.
        /// </summary>
        EnumEtape _etapeEnCours = EnumEtape._4HAD_UO;
        /// <summary>
        /// Each field holds the last control result of one file, passed to that file's CSV
        /// generation right after it is assigned.
        /// </summary>
        dsControle _ctrlCharge1, _ctrlCharge2, _ctrlCharge3, _ctrlCharge4, _ctrlCharge4b, _ctrlCharge8;
        /// <summary>
        /// Last folder picked for the export. It starts empty, so Directory.Exists is false on the
        /// first export and the dialog opens on its default folder.
        /// </summary>
        string _repExportArcanh = "";

        private System.ComponentModel.IContainer components = null;
        private Label lblTitre;
        private ucImportFichier fImpCharge1MatLoc;
        private ucImportFichier fImpCharge2MatAchat;
        private ucImportFichier fImpCharge3Autres;
        private ucImportFichier fImpCharge4CptTiers;
        private ucImportFichier fImpCharge4bis;
        private ucImportFichier fImpFichier8;
        private Button btExportArcanh;

        public delegate void DelegImportFichierMethode();

        /// <summary>
        /// The designer layout is built first, so the panels exist before they are configured. Each
        /// panel then gets its FichierImport record, a report title, an error report named
        /// ErreurFichier plus the record id plus .html under the establishment's file folder, and
        /// its own import method. Any failure while loading the records goes to TraiterErreur,
        /// leaving the remaining panels unconfigured.
        /// </summary>
        public ucChargesDomicile()
        {

            InitializeComponent();

            try
            {
                FichierImport fi = _ficImpSrv.RecupererFichierImportParId(Fichier1_Srv.ID_FIC);

                fImpCharge1MatLoc.TitreFichier = fi.TitreFichier;
                fImpCharge1MatLoc.TitreRapport = "Résultat de l'import du fichier" + fi.Id;
                fImpCharge1MatLoc.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + fi.Id + ".html");

                fImpCharge1MatLoc.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier1);
                fImpCharge1MatLoc.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);

                fImpCharge1MatLoc.FicImport = fi;

                fImpCharge1MatLoc.TitreRapport = fi.TitreFichier;

                fi = _ficImpSrv.RecupererFichierImportParId(Fichier2_Srv.ID_FIC);

                fImpCharge2MatAchat.TitreFichier = fi.TitreFichier;
                fImpCharge2MatAchat.TitreRapport = "Résultat de l'import du fichier" + fi.Id;
                fImpCharge2MatAchat.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + fi.Id + ".html");

                fImpCharge2MatAchat.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier2);
                fImpCharge2MatAchat.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);

                fImpCharge2MatAchat.FicImport = fi;

                fImpCharge2MatAchat.TitreRapport = fi.TitreFichier;

                // Panels 2, 3 and 8 are prefilled with the path stored on their record and
                // enabled, while panel 1 keeps the empty path set by the designer.
                fImpCharge2MatAchat.CheminTextBox = fi.CheminFichier;
                fImpCharge2MatAchat.Enabled = true;


                fi = _ficImpSrv.RecupererFichierImportParId(Fichier3_Srv.ID_FIC);

                fImpCharge3Autres.TitreFichier = fi.TitreFichier;
                fImpCharge3Autres.TitreRapport = "Résultat de l'import du fichier" + fi.Id;
                fImpCharge3Autres.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + fi.Id + ".html");

                fImpCharge3Autres.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier3);
                fImpCharge3Autres.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);

                // Panel 3 is the only one marked mandatory, matching the designer value.
                fImpCharge3Autres.FichierObligatoire = true;

                fImpCharge3Autres.FicImport = fi;

                fImpCharge3Autres.TitreRapport = fi.TitreFichier;

                fImpCharge3Autres.CheminTextBox = fi.CheminFichier;
                fImpCharge3Autres.Enabled = true;

                fi = _ficImpSrv.RecupererFichierImportParId(Fichier4_Srv.ID_FIC);

                fImpCharge4CptTiers.TitreFichier = fi.TitreFichier;
                fImpCharge4CptTiers.TitreRapport = "Résultat de l'import du fichier" + fi.Id;
                fImpCharge4CptTiers.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + fi.Id + ".html");

                fImpCharge4CptTiers.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier4);
                fImpCharge4CptTiers.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
                fImpCharge4CptTiers.FicImport = fi;

                fImpCharge4CptTiers.TitreRapport = fi.TitreFichier;

                // When the establishment's status is Prise_En_Charge, the file 4 panel is emptied
                // and disabled, and the same check follows for file 4bis.
                if (Etat.EtabEnCours.Statut == Statut.Prise_En_Charge)
                {
                    fImpCharge4CptTiers.CheminTextBox = "";
                    fImpCharge4CptTiers.Enabled = false;
                }

                fi = _ficImpSrv.RecupererFichierImportParId(Fichier4bis_Srv.ID_FIC);

                fImpCharge4bis.TitreFichier = fi.TitreFichier;
                fImpCharge4bis.TitreRapport = "Résultat de l'import du fichier 4bis";
                fImpCharge4bis.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + fi.Id + ".html");
                fImpCharge4bis.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier4b);
                fImpCharge4bis.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
                fImpCharge4bis.FicImport = fi;
                fImpCharge4bis.TitreRapport = fi.TitreFichier;

                if (Etat.EtabEnCours.Statut == Statut.Prise_En_Charge)
                {
                    fImpCharge4bis.CheminTextBox = "";
                    fImpCharge4bis.Enabled = false;
                }

                fi = _ficImpSrv.RecupererFichierImportParId(Fichier8_Srv.ID_FIC);

                fImpFichier8.TitreFichier = fi.TitreFichier;
                fImpFichier8.TitreRapport = "Résultat de l'import du fichier" + fi.Id;
                fImpFichier8.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + fi.Id + ".html");
                fImpFichier8.MethodeImport = new ucImportFichier.DelegImportFichier(ImporterFichier8);
                fImpFichier8.MethodeAnnulerFichier = new ucImportFichier.DelegAnnulerFichier(AnnulerImportFichier);
                fImpFichier8.FicImport = fi;

                fImpFichier8.TitreRapport = fi.TitreFichier;

                fImpFichier8.CheminTextBox = fi.CheminFichier;
                fImpFichier8.Enabled = true;

            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

        }

        private void ucChargesDomicile_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs each time the control gains focus, so the warning can reappear on every entry while
        /// prerequisites remain unmet.
        /// </summary>
        private void ucChargesDomicile_Enter(object sender, EventArgs e)
        {
            try
            {
                string msg = string.Empty;
                string message = "Pour activer l'étape Suivi des charges au domicile et consommation d'UO, les étapes suivantes doivent être réalisées :\n";
                // An empty string means the service found no pending prerequisite step, and no
                // message is shown. Otherwise its text is appended to the fixed introduction.
                msg = _srvEtape.GererMessageEtape(EnumEtape._4HAD_UO);

                if (msg != string.Empty)
                {

                    MessageEnc.MessageInfo("Etape indisponible", message + msg);

                }

            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        /// <summary>
        /// Shared by all six panels as their cancel callback. The step is validated only when
        /// VerifImportToutOk reports every import correct. Otherwise nothing is changed here, and
        /// errors go to TraiterErreur.
        /// </summary>
        private void AnnulerImportFichier()
        {
            try
            {

                FichierImportSrv srv = new FichierImportSrv();
                if (srv.VerifImportToutOk())
                    _srvEtape.ValiderEtape(_etapeEnCours);

            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Import callback for file 1. It controls the file at the panel's current path, gives the
        /// dataset to the panel, then writes the synthesis CSV from the same dataset.
        /// </summary>
        private void ImporterFichier1()
        {
            try
            {

                _ctrlCharge1 = new Fichier1_Srv().ControleFichierCharge1(fImpCharge1MatLoc.CheminTextBox);

                fImpCharge1MatLoc.DsControle = _ctrlCharge1;



                // The CSV path is derived from the HTML report path. For example,
                // ErreurFichier1.html in the establishment folder becomes ErreurFichier1_SYNTH.csv
                // in the same folder.
                fImpCharge1MatLoc.NomFichierExportCSV =
                    new FileInfo(fImpCharge1MatLoc.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));



                new Fichier1_Srv().GenererCSVStandard(_ctrlCharge1, 
                    fImpCharge1MatLoc.NomFichierExportCSV.FullName);


            }
            catch (Exception ex)
            {
                // On failure the panel's dataset is cleared, so a dataset assigned before a
                // failing CSV step does not remain on the panel.
                fImpCharge1MatLoc.DsControle = null;
                TraiterErreur(ex);
            }

        }


        /// <summary>
        /// Same flow as file 1, using Fichier2_Srv. On failure the panel's dataset is left as it
        /// was.
        /// </summary>
        private void ImporterFichier2()
        {
            try
            {

                _ctrlCharge2 = new Fichier2_Srv().ControleFichierCharge2(fImpCharge2MatAchat.CheminTextBox);

                fImpCharge2MatAchat.DsControle = _ctrlCharge2;



                fImpCharge2MatAchat.NomFichierExportCSV =
                    new FileInfo(fImpCharge2MatAchat.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));



                new Fichier2_Srv().GenererCSVStandard(_ctrlCharge2,
                    fImpCharge2MatAchat.NomFichierExportCSV.FullName);


            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

        }

        /// <summary>
        /// Same flow for the mandatory file 3, through Fichier3_Srv.ControleFichierCharge3.
        /// </summary>
        private void ImporterFichier3()
        {
            try
            {

                _ctrlCharge3 = new Fichier3_Srv().ControleFichierCharge3(fImpCharge3Autres.CheminTextBox);

                fImpCharge3Autres.DsControle = _ctrlCharge3;



                fImpCharge3Autres.NomFichierExportCSV =
                    new FileInfo(fImpCharge3Autres.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));



                new Fichier3_Srv().GenererCSVStandard(_ctrlCharge3,
                    fImpCharge3Autres.NomFichierExportCSV.FullName);


            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

        }

        /// <summary>
        /// Same flow for file 4. It is reachable only when the panel was not disabled for the
        /// Prise_En_Charge status.
        /// </summary>
        private void ImporterFichier4()
        {
            try
            {

                _ctrlCharge4 = new Fichier4_Srv().ControleFichierCharge4(fImpCharge4CptTiers.CheminTextBox);

                fImpCharge4CptTiers.DsControle = _ctrlCharge4;



                fImpCharge4CptTiers.NomFichierExportCSV =
                    new FileInfo(fImpCharge4CptTiers.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));



                new Fichier4_Srv().GenererCSVStandard(_ctrlCharge4,
                    fImpCharge4CptTiers.NomFichierExportCSV.FullName);


            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

        }

        /// <summary>
        /// Same flow for file 4bis, using ControleFichier4b. Its CSV name derives from the HTML
        /// name built from the record id.
        /// </summary>
        private void ImporterFichier4b()
        {
            try
            {

                _ctrlCharge4b = new Fichier4bis_Srv().ControleFichier4b(fImpCharge4bis.CheminTextBox);

                fImpCharge4bis.DsControle = _ctrlCharge4b;



                fImpCharge4bis.NomFichierExportCSV =
                    new FileInfo(fImpCharge4bis.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));



                new Fichier4bis_Srv().GenererCSVStandard(_ctrlCharge4b,
                    fImpCharge4bis.NomFichierExportCSV.FullName);


            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

        }

        /// <summary>
        /// Same flow for file 8, through Fichier8_Srv.ControleFichier8.
        /// </summary>
        private void ImporterFichier8()
        {
            try
            {

                _ctrlCharge8 = new Fichier8_Srv().ControleFichier8(fImpFichier8.CheminTextBox);

                fImpFichier8.DsControle = _ctrlCharge8;



                fImpFichier8.NomFichierExportCSV =
                    new FileInfo(fImpFichier8.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv"));



                new Fichier8_Srv().GenererCSVStandard(_ctrlCharge8,
                    fImpFichier8.NomFichierExportCSV.FullName);


            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }

        }

        private void fImpCharge3Autres_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds the ARCAnH export in a folder chosen by the user. The lines of ExportFichier1.txt
        /// and ExportFichier3.txt are appended in that order, each only when its import entry is
        /// flagged OK and the file exists. The finally block copies the result into the PMSI
        /// folder.
        /// </summary>
        private void btExportArcanh_Click(object sender, EventArgs e)
        {
            StreamWriter sW = null;
            // The PMSI copy is named by appending export_phase6 to this prefix, giving
            // <FINESS>.<current year>.enchad.export_phase6.
            string filename = Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS + ".enchad." ;
            // The pieces are joined without a separator, so the establishment path and the
            // REP_PMSI setting must supply the backslashes themselves.
            string strRepPmsi = Etat.EtabEnCours.CheminEtablissement + ConfigurationSettings.AppSettings["REP_PMSI"];
            string file = string.Empty;
            try
            {
                FichierImportSrv service = new FichierImportSrv();
                List<FichierImport> listFichier = service.RecupererFichierImporter();
                FolderBrowserDialog folderBrowser = new FolderBrowserDialog();

                // Reopens the dialog on the previous export folder when it still exists.
                if (Directory.Exists(_repExportArcanh))
                {
                    folderBrowser.SelectedPath = _repExportArcanh;
                }

                if (folderBrowser.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    file = Path.Combine(folderBrowser.SelectedPath, "ExportArcanh_Phase6_HAD.txt");

                    // Any earlier export is removed first, so the output holds only this run's
                    // lines.
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }

                    // OuputStream
                    sW = new StreamWriter(file, false, Encoding.Default);

                    // The entry at index 1 of the imported-file list gates the file 1 export, and
                    // index 3 gates file 3. The list must therefore hold at least four entries, or
                    // the indexer throws and AfficherErreur reports it.
                    if (listFichier[1].ImportOK)
                    {
                        //RecupererFichier1
                        string strpath1 = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_EXPORT"] + @"\ExportFichier1.txt";
                        // A missing export file is skipped without notice, even when its import is
                        // flagged OK.
                        if (File.Exists(strpath1))
                        {
                            StreamReader streamReader = new StreamReader(strpath1);
                            string line = null;
                            while ((line = streamReader.ReadLine()) != null)
                            {
                                sW.WriteLine(line);
                            }
                            streamReader.Close();
                        }
                    }

                    if (listFichier[3].ImportOK)
                    {
                        //RecupererFichier3
                        string strpath3 = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_EXPORT"] + @"\ExportFichier3.txt";
                        if (File.Exists(strpath3))
                        {
                            StreamReader streamReader = new StreamReader(strpath3);
                            string line = null;
                            while ((line = streamReader.ReadLine()) != null)
                            {
                                sW.WriteLine(line);
                            }
                            streamReader.Close();
                        }
                    }
                    // Remembered only after a successful write, for the next dialog.
                    _repExportArcanh = folderBrowser.SelectedPath;

                    MessageEnc.MessageInfo("Information", "Le fichier " + file + " a été généré avec succès");
                    // Opens the chosen folder through the shell so the user can see the generated
                    // file.
                    System.Diagnostics.Process.Start(folderBrowser.SelectedPath);
                }

                else
                {
                    MessageEnc.MessageInfo("Information", "Pour lancer l'export vers ARCAnH, le fichier 1 et/ou 3 doit " +
                        "être importé sans erreurs bloquantes");
                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
            finally
            {
                // The writer is closed before the copy so that every buffered line reaches the
                // file. When the dialog was cancelled, file is still empty, File.Exists is false,
                // and nothing is copied.
                if (sW != null)
                    sW.Close();

                var destfile = strRepPmsi + filename + "export_phase6";

                if (File.Exists(file))
                {
                    //Copier le fichier vers le repertoire du PMSI de l'annee en cours
                    System.IO.File.Copy(file, destfile, true);
                }
            }
        }

        /// <summary>
        /// Disposes the designer container, if any, before the base control releases its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a title, the six import panels stacked 93 pixels apart from y 35 to
        /// 500, and the export button. Every panel is tied to the _4HAD_UO step, and its callbacks
        /// and file records are left null until the constructor fills them in.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucChargesDomicile));
            this.lblTitre = new System.Windows.Forms.Label();
            this.fImpCharge4bis = new ucImportFichier();
            this.fImpCharge4CptTiers = new ucImportFichier();
            this.fImpCharge3Autres = new ucImportFichier();
            this.fImpCharge2MatAchat = new ucImportFichier();
            this.fImpCharge1MatLoc = new ucImportFichier();
            this.fImpFichier8 = new ucImportFichier();
            this.btExportArcanh = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.Location = new System.Drawing.Point(0, 3);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(518, 20);
            this.lblTitre.TabIndex = 36;
            this.lblTitre.Text = "Suivi des charges au domicile du patient et consommation d'UO";
            // 
            // fImpCharge4bis
            // 
            this.fImpCharge4bis.BtEnregistrerVisible = true;
            this.fImpCharge4bis.CheminTextBox = "";
            this.fImpCharge4bis.EtapeEnCours = EnumEtape._4HAD_UO;
            this.fImpCharge4bis.FichierObligatoire = false;
            this.fImpCharge4bis.FicImport = null;
            this.fImpCharge4bis.Location = new System.Drawing.Point(0, 407);
            this.fImpCharge4bis.MethodeImport = null;
            this.fImpCharge4bis.Name = "fImpCharge4bis";
            this.fImpCharge4bis.NomFichierExportCSV = null;
            this.fImpCharge4bis.NomFichierHtml = null;
            this.fImpCharge4bis.Size = new System.Drawing.Size(727, 82);
            this.fImpCharge4bis.TabIndex = 48;
            this.fImpCharge4bis.TitreRapport = null;
            // 
            // fImpCharge4CptTiers
            // 
            this.fImpCharge4CptTiers.BtEnregistrerVisible = true;
            this.fImpCharge4CptTiers.CheminTextBox = "";
            this.fImpCharge4CptTiers.EtapeEnCours = EnumEtape._4HAD_UO;
            this.fImpCharge4CptTiers.FichierObligatoire = false;
            this.fImpCharge4CptTiers.FicImport = null;
            this.fImpCharge4CptTiers.Location = new System.Drawing.Point(0, 314);
            this.fImpCharge4CptTiers.MethodeImport = null;
            this.fImpCharge4CptTiers.Name = "fImpCharge4CptTiers";
            this.fImpCharge4CptTiers.NomFichierExportCSV = null;
            this.fImpCharge4CptTiers.NomFichierHtml = null;
            this.fImpCharge4CptTiers.Size = new System.Drawing.Size(727, 82);
            this.fImpCharge4CptTiers.TabIndex = 47;
            this.fImpCharge4CptTiers.TitreRapport = null;
            // 
            // fImpCharge3Autres
            // 
            this.fImpCharge3Autres.BtEnregistrerVisible = true;
            this.fImpCharge3Autres.CheminTextBox = "";
            this.fImpCharge3Autres.EtapeEnCours = EnumEtape._4HAD_UO;
            this.fImpCharge3Autres.FichierObligatoire = true;
            this.fImpCharge3Autres.FicImport = null;
            this.fImpCharge3Autres.Location = new System.Drawing.Point(0, 221);
            this.fImpCharge3Autres.MethodeImport = null;
            this.fImpCharge3Autres.Name = "fImpCharge3Autres";
            this.fImpCharge3Autres.NomFichierExportCSV = null;
            this.fImpCharge3Autres.NomFichierHtml = null;
            this.fImpCharge3Autres.Size = new System.Drawing.Size(727, 82);
            this.fImpCharge3Autres.TabIndex = 46;
            this.fImpCharge3Autres.TitreRapport = null;
            this.fImpCharge3Autres.Load += new System.EventHandler(this.fImpCharge3Autres_Load);
            // 
            // fImpCharge2MatAchat
            // 
            this.fImpCharge2MatAchat.BtEnregistrerVisible = true;
            this.fImpCharge2MatAchat.CheminTextBox = "";
            this.fImpCharge2MatAchat.EtapeEnCours = EnumEtape._4HAD_UO;
            this.fImpCharge2MatAchat.FichierObligatoire = false;
            this.fImpCharge2MatAchat.FicImport = null;
            this.fImpCharge2MatAchat.Location = new System.Drawing.Point(0, 128);
            this.fImpCharge2MatAchat.MethodeImport = null;
            this.fImpCharge2MatAchat.Name = "fImpCharge2MatAchat";
            this.fImpCharge2MatAchat.NomFichierExportCSV = null;
            this.fImpCharge2MatAchat.NomFichierHtml = null;
            this.fImpCharge2MatAchat.Size = new System.Drawing.Size(727, 82);
            this.fImpCharge2MatAchat.TabIndex = 45;
            this.fImpCharge2MatAchat.TitreRapport = null;
            // 
            // fImpCharge1MatLoc
            // 
            this.fImpCharge1MatLoc.BtEnregistrerVisible = true;
            this.fImpCharge1MatLoc.CheminTextBox = "";
            this.fImpCharge1MatLoc.EtapeEnCours = EnumEtape._4HAD_UO;
            this.fImpCharge1MatLoc.FichierObligatoire = false;
            this.fImpCharge1MatLoc.FicImport = null;
            this.fImpCharge1MatLoc.Location = new System.Drawing.Point(0, 35);
            this.fImpCharge1MatLoc.MethodeImport = null;
            this.fImpCharge1MatLoc.Name = "fImpCharge1MatLoc";
            this.fImpCharge1MatLoc.NomFichierExportCSV = null;
            this.fImpCharge1MatLoc.NomFichierHtml = null;
            this.fImpCharge1MatLoc.Size = new System.Drawing.Size(727, 82);
            this.fImpCharge1MatLoc.TabIndex = 44;
            this.fImpCharge1MatLoc.TitreRapport = null;
            // 
            // fImpFichier8
            // 
            this.fImpFichier8.BtEnregistrerVisible = true;
            this.fImpFichier8.CheminTextBox = "";
            this.fImpFichier8.EtapeEnCours = EnumEtape._4HAD_UO;
            this.fImpFichier8.FichierObligatoire = false;
            this.fImpFichier8.FicImport = null;
            this.fImpFichier8.Location = new System.Drawing.Point(0, 500);
            this.fImpFichier8.MethodeImport = null;
            this.fImpFichier8.Name = "fImpFichier8";
            this.fImpFichier8.NomFichierExportCSV = null;
            this.fImpFichier8.NomFichierHtml = null;
            this.fImpFichier8.Size = new System.Drawing.Size(727, 82);
            this.fImpFichier8.TabIndex = 49;
            this.fImpFichier8.TitreRapport = null;
            // 
            // btExportArcanh
            // 
            this.btExportArcanh.BackColor = System.Drawing.SystemColors.Control;
            this.btExportArcanh.Cursor = System.Windows.Forms.Cursors.Default;
            this.btExportArcanh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btExportArcanh.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btExportArcanh.Location = new System.Drawing.Point(3, 580);
            this.btExportArcanh.Name = "btExportArcanh";
            this.btExportArcanh.Size = new System.Drawing.Size(299, 23);
            this.btExportArcanh.TabIndex = 54;
            this.btExportArcanh.Text = "Export des données des fichiers 1 et 3 vers ARCAnH ";
            this.btExportArcanh.UseVisualStyleBackColor = false;
            this.btExportArcanh.Click += new System.EventHandler(this.btExportArcanh_Click);
            // 
            // ucChargesDomicile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btExportArcanh);
            this.Controls.Add(this.fImpFichier8);
            this.Controls.Add(this.fImpCharge4bis);
            this.Controls.Add(this.fImpCharge4CptTiers);
            this.Controls.Add(this.fImpCharge3Autres);
            this.Controls.Add(this.fImpCharge2MatAchat);
            this.Controls.Add(this.fImpCharge1MatLoc);
            this.Controls.Add(this.lblTitre);
            this.Name = "ucChargesDomicile";
            this.Size = new System.Drawing.Size(726, 612);
            this.Load += new System.EventHandler(this.ucChargesDomicile_Load);
            this.Enter += new System.EventHandler(this.ucChargesDomicile_Enter);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
