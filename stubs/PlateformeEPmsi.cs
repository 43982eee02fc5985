// Remplaçant de la plateforme e-PMSI de l'ATIH (un serveur joint par Atih.ePmsiInfo.dll et Atih.ePOP3.dll), indisponible ici.
// Elle répond à partir d'un dossier :
//   <dossier>/<FINESS géographique>.<année>.<mois>.txt  contient "nom de l'archive;signature" de la dernière archive PMSI transmise
//                                                      pour ce FINESS et cette période (pas de fichier : pas d'archive) ;
//   <dossier>/recus/                                   reçoit les archives transmises, chacune avec un accusé de réception <archive>.recu.
// Un dossier qui n'existe pas est une plateforme injoignable.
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
