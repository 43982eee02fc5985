// Stand-in for the e-PMSI platform of the ATIH (a server reached through Atih.ePmsiInfo.dll and Atih.ePOP3.dll), which can't be had.
// It answers from a folder:
//   <dossier>/<FINESS géographique>.<année>.<mois>.txt  holds "nom de l'archive;signature" of the last PMSI archive transmitted
//                                                      for that FINESS and period (no file: no archive);
//   <dossier>/recus/                                   receives the archives transmitted, each with a receipt <archive>.recu.
// A folder that does not exist is a platform that can't be reached.
using System;
using System.IO;

namespace Quatevia.ePMSI
{
    public class PlateformeEPmsi
    {
        private readonly string _dossier;

        public PlateformeEPmsi(string dossier)
        {
            _dossier = dossier;
        }

        /// <summary>La plateforme répond.</summary>
        public bool Accessible
        {
            get { return !string.IsNullOrEmpty(_dossier) && Directory.Exists(_dossier); }
        }

        /// <summary>Nom et signature de la dernière archive PMSI transmise ; null s'il n'y en a pas.</summary>
        public string[] DerniereArchive(string finessGeo, int annee, int mois)
        {
            string fichier = Path.Combine(_dossier, finessGeo + "." + annee + "." + mois + ".txt");
            if (!File.Exists(fichier))
            {
                return null;
            }
            string[] archive = File.ReadAllText(fichier).Trim().Split(';');
            return archive.Length == 2 ? archive : null;
        }

        /// <summary>Reçoit une archive transmise.</summary>
        public void Deposer(string archive, string signatureLogiciel, string environnement)
        {
            string recus = Path.Combine(_dossier, "recus");
            Directory.CreateDirectory(recus);
            string destination = Path.Combine(recus, Path.GetFileName(archive));
            File.Copy(archive, destination, true);
            File.WriteAllText(destination + ".recu", signatureLogiciel + ";" + environnement + ";" + DateTime.Now.ToString("yyyyMMddHHmmss") + Environment.NewLine);
        }
    }
}
