using System;
using System.IO;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Etat global de l'application : campagne, établissement en cours et base de l'établissement.
    /// </summary>
    public static class Etat
    {
        private const string FICHIER_VERROU = "aramis.lock";
        private static readonly BaseEtablissement _baseEtab = new BaseEtablissement();
        private static FileStream _verrou;

        /// <summary>Année de la campagne.</summary>
        public static int ANNEE_EN_COURS { get; set; }

        public static champPMSI ChampPMSI { get; set; }

        public static Etablissement EtabEnCours { get; set; }

        /// <summary>Dernier dossier choisi dans une boîte de sélection de fichier.</summary>
        public static string DernierCheminSelection { get; set; }

        /// <summary>Dossier d'installation, terminé par le séparateur.</summary>
        public static string CheminApplication
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar; }
        }

        /// <summary>Base SQLite de l'établissement.</summary>
        public static BaseEtablissement BaseEtab
        {
            get { return _baseEtab; }
        }

        /// <summary>
        /// Vrai si un autre utilisateur travaille déjà sur les données de la campagne ;
        /// sinon les données sont verrouillées pour cette instance jusqu'à sa fermeture.
        /// </summary>
        public static bool ConflitUtilisateur
        {
            get
            {
                if (_verrou != null)
                {
                    return false;
                }
                string chemin = new Etablissement().CheminEtablissement + FICHIER_VERROU;
                FileStream verrou = null;
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(chemin)));
                    verrou = new FileStream(chemin, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                    verrou.Lock(0, 1);
                    _verrou = verrou;
                    return false;
                }
                catch (IOException)
                {
                    if (verrou != null)
                    {
                        verrou.Close();
                    }
                    MessageEnc.MessageError("Conflit d'utilisation", "Les données de la campagne " + ANNEE_EN_COURS + " sont déjà ouvertes par un autre utilisateur ou une autre fenêtre d'Aramis.");
                    return true;
                }
            }
        }
    }
}
