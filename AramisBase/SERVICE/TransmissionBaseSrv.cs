using System.Collections;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ePMSI;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Archive des fichiers de sortie : export dans le dossier de sauvegarde ou transmission à la plateforme e-PMSI.
    /// </summary>
    public class TransmissionBaseSrv
    {
        private readonly string _signatureLogiciel;

        /// <param name="signatureLogiciel">Signature du logiciel, ou "PeriodeTest" pour une période de test.</param>
        public TransmissionBaseSrv(string signatureLogiciel)
        {
            _signatureLogiciel = signatureLogiciel;
        }

        /// <summary>Archive exportée dans le dossier de sauvegarde de l'établissement.</summary>
        public FileInfo FichierExportZip
        {
            get { return new FileInfo(Path.Combine(Etat.EtabEnCours.RepSauvegarde ?? string.Empty, NomArchive)); }
        }

        private static string NomArchive
        {
            get { return Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS + ".enchad.zip"; }
        }

        /// <summary>Crée l'archive des fichiers dans le dossier de sauvegarde (une archive existante est remplacée).</summary>
        public bool ExporterArchiveEpop(ArrayList fichiers)
        {
            CreerArchive(fichiers, FichierExportZip.FullName);
            return true;
        }

        /// <summary>Transmet l'archive des fichiers à la plateforme e-PMSI de l'environnement (vide en production).</summary>
        public void EnvoyerEPMSI(ArrayList fichiers, string environnement)
        {
            PlateformeEPmsi plateforme = new PlateformeEPmsi(new ParamSrv().ObtenirDossierPlateforme());
            if (!plateforme.Accessible)
            {
                throw new AramisInfoException("Connexion impossible à la plateforme e-PMSI, l'archive n'a pas été transmise. Veuillez réessayer plus tard.", "Transmission sur la plateforme");
            }

            string archive = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_TEMP"] + NomArchive;
            CreerArchive(fichiers, archive);
            plateforme.Deposer(archive, _signatureLogiciel, environnement);
            File.Delete(archive);

            new EtapeSrv().ValiderEtape(EnumEtape.TransmissionBase);
            MessageEnc.MessageInfo("Transmission sur la plateforme", "L'archive " + NomArchive + " a été transmise sur la plateforme"
                                   + (string.IsNullOrEmpty(environnement) ? "." : " " + environnement + "."));
        }

        private static void CreerArchive(ArrayList fichiers, string archive)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(archive)));
            if (File.Exists(archive))
            {
                File.Delete(archive);
            }
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                foreach (string fichier in fichiers)
                {
                    zip.CreateEntryFromFile(fichier, Path.GetFileName(fichier));
                }
            }
        }
    }
}
