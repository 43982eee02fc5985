/*
 * Keeps named settings in a PARAM key/value table of the establishment database (Etat.BaseEtab):
 * the software version, the e-PMSI environment and the platform folder. Each public getter and
 * setter is tied to one key and goes through Obtenir or Enregistrer. Both first create the table
 * if it is missing, so calls need no setup order. A read returns the caller's default when the key
 * has no row. A write inserts or replaces the single row for that key.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Paramètres du logiciel enregistrés dans la base : version des données et connexion à la plateforme e-PMSI.
    /// </summary>
    public class ParamSrv
    {
        /// <summary>
        /// Cle is the primary key, so each key holds at most one value, and the INSERT or REPLACE
        /// in MAJ_PARAM overwrites an existing row instead of adding a second one.
        /// </summary>
        private const string CREATION_TABLE_PARAM = "CREATE TABLE IF NOT EXISTS PARAM (Cle varchar(50) PRIMARY KEY, Valeur varchar(255));";
        private const string SELECT_PARAM = "SELECT Valeur FROM PARAM WHERE Cle = @Cle";
        private const string MAJ_PARAM = "INSERT or REPLACE INTO PARAM (Cle, Valeur) VALUES (@Cle, @Valeur)";

        private const string CLE_VERSION = "VERSION_LOGICIEL";
        private const string CLE_ENVIRONNEMENT = "ENVIRONNEMENT_PMSI";
        private const string CLE_DOSSIER_PLATEFORME = "DOSSIER_EPMSI";

        /// <summary>Version du logiciel qui a écrit les données ; "-1" si aucune.</summary>
        public string ObtenirVersionLogiciel()
        {
            return Obtenir(CLE_VERSION, "-1");
        }

        public void EnregistrerVersionLogiciel(string version)
        {
            Enregistrer(CLE_VERSION, version);
        }

        /// <summary>Environnement de la plateforme e-PMSI (DEVEL, VALID) ; vide en production.</summary>
        public string ObtenirEnvironnementPMSI()
        {
            return Obtenir(CLE_ENVIRONNEMENT, string.Empty);
        }

        public void EnregistrerEnvironnementPMSI(string environnement)
        {
            Enregistrer(CLE_ENVIRONNEMENT, environnement);
        }

        /// <summary>Dossier de la plateforme e-PMSI ; par défaut celui des paramètres de l'application.</summary>
        public string ObtenirDossierPlateforme()
        {
            // The application setting is read on every call but used only when no folder row
            // exists; a recorded value, even an empty one, takes precedence.
            return Obtenir(CLE_DOSSIER_PLATEFORME, ConfigurationManager.AppSettings["EPMSI_DOSSIER"]);
        }

        public void EnregistrerDossierPlateforme(string dossier)
        {
            Enregistrer(CLE_DOSSIER_PLATEFORME, dossier);
        }

        private string Obtenir(string cle, string defaut)
        {
            // Creating the table before reading lets a read on a database where nothing was saved
            // yet return the default instead of failing on a missing table.
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE_PARAM);
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle));
            List<List<object>> resultat = Etat.BaseEtab.Selection(SELECT_PARAM, format);
            // Only the first column of the first row is used; with Cle as primary key, at most one
            // row can match.
            return resultat.Count == 0 ? defaut : System.Convert.ToString(resultat[0][0]);
        }

        private void Enregistrer(string cle, string valeur)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLE_PARAM);
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle));
            // A null value is stored as an empty string, so the key then counts as recorded: for
            // example, EnregistrerDossierPlateforme(null) makes ObtenirDossierPlateforme return ""
            // from then on rather than the application setting.
            format.ChampFormat.Add(new ChampFormat("Valeur", 0, 0, DbType.String, valeur ?? string.Empty));
            Etat.BaseEtab.ExecuterRequete(MAJ_PARAM, format);
        }
    }
}
