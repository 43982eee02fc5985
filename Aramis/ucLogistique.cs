/*
 * Hosts one ucImportFichier control for the patient logistics file. The constructor reads the
 * matching FichierImport record and gives the control its titles, report path and file path, plus
 * two callbacks. ImporterFichier7 runs the check and writes a CSV summary. AnnulerImportFichier
 * validates the step again when every import is in order.
 */
using System;
using System.IO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.COMMON;

namespace Quatevia.ENCC.Aramis
{
    public partial class ucLogistique : ucBase
    {
        private FichierImportSrv _ficImpSrv = new FichierImportSrv();
        /// <summary>
        /// Result of the last check, which is also handed to the import control.
        /// </summary>
        private dsControle _ctrl7;
        private FicEntreeBase_Srv _ficEntreesrv = new FicEntreeBase_Srv();
        private EtapeSrv _srvEtape = new EtapeSrv();
        private EnumEtape _etapeEnCours = EnumEtape.FIC_LOGIST7;

        public ucLogistique()
        {
            InitializeComponent();
            try
            {
                // The HTML report path joins the establishment's file folder, "ErreurFichier", the
                // record id and ".html", so Etat.EtabEnCours must be set before this control is
                // built.
                FichierImport ficImpLogit7 = _ficImpSrv.RecupererFichierImportParId((int)EnumEntree.ENT7_Logist7);
                fImpLogist7.TitreFichier = ficImpLogit7.TitreFichier;
                fImpLogist7.TitreRapport = "Résultat de l'import du fichier" + ficImpLogit7.Id;
                fImpLogist7.NomFichierHtml = new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurFichier" + ficImpLogit7.Id + ".html");
                fImpLogist7.MethodeImport = this.ImporterFichier7;
                fImpLogist7.MethodeAnnulerFichier = this.AnnulerImportFichier;
                fImpLogist7.FicImport = ficImpLogit7;
                // This assignment replaces the report title set above with the file title.
                fImpLogist7.TitreRapport = ficImpLogit7.TitreFichier;
                fImpLogist7.CheminTextBox = ficImpLogit7.CheminFichier;
                fImpLogist7.Enabled = true;
                // The error counts and link text are set only for a file that already has a path,
                // and a positive NbErreurB turns the link red.
                if (!string.IsNullOrEmpty(ficImpLogit7.CheminFichier))
                {
                    if (ficImpLogit7.NbErreurB > 0)
                    {
                        fImpLogist7.LkbRapportColor = System.Drawing.Color.Red;
                    }
                    fImpLogist7.TitrelkbRapport = String.Format(AramisBase.SERVICE.Message.LIEN_RAPPORT_ERREUR, ficImpLogit7.NbErreurB, ficImpLogit7.NbErreurNB);
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        private void ucLogistique_Load(object sender, EventArgs e)
        { }

        private void ucLogistique_Enter(object sender, EventArgs e)
        { }

        /// <summary>
        /// permet d'annuler la fonction REMPLACER.ENREGISTRER_SANS_ANALYSE 
        /// du fichier import SI les imports des modules de fichiers suivant sont valides OU initiaux
        /// </summary>
        private void AnnulerImportFichier()
        {
            try
            {
                // When not every import checks out, the step is left unchanged.
                if ((new FichierImportSrv().VerifImportToutOk()))
                {
                    _srvEtape.ValiderEtape(_etapeEnCours);
                }
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        /// <summary>
        /// Checks the file at the control's path, hands the result to the control, and writes the
        /// standard CSV next to the HTML report.
        /// </summary>
        private void ImporterFichier7()
        {
            try
            {
                var fic7Srv = new Fichier7_Srv();
                _ctrl7 = fic7Srv.ControleFichierLogist7(fImpLogist7.CheminTextBox);
                fImpLogist7.DsControle = _ctrl7;
                // le nom du fichier est toujours le meme
                var nomModifie = fImpLogist7.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv");
                fImpLogist7.NomFichierExportCSV = new FileInfo(nomModifie);
                new Fichier7_Srv().GenererCSVStandard(_ctrl7, fImpLogist7.NomFichierExportCSV.FullName);
            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }
    }
}
