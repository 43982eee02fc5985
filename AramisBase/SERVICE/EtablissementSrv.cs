/*
 * Saves the single current establishment and its geographic establishments in two tables of the
 * establishment database, and reads them back into an Etablissement. The establishment always
 * occupies row Id 1 and is written with INSERT or REPLACE, so each save overwrites the previous
 * one. The geographic FINESS list is replaced in full by a delete followed by an insert. Each
 * method first creates both tables if they are absent, so a read before any save returns null.
 * Database NULLs become empty strings, or null for the test-mode flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Enregistrement de l'établissement en cours et de ses établissements géographiques.
    /// </summary>
    public class EtablissementSrv
    {
        /// <summary>
        /// Both CREATE statements sit in one string passed to CreationNouvelleTable. FinessGeo is
        /// the primary key, so a duplicate in the list would break the insert.
        /// </summary>
        private const string CREATION_TABLES =
            "CREATE TABLE IF NOT EXISTS ETABLISSEMENT (Id INTEGER PRIMARY KEY, Finess varchar(9), RaisonSociale varchar(255), Statut INTEGER, Annee varchar(4), " +
            "FichierParam varchar(255), IdentSej INTEGER, RepImportPMSI varchar(255), RepSauvegarde varchar(255), PeriodeMois INTEGER, PeriodeAnnee INTEGER, " +
            "PeriodeModeTest INTEGER, SignaturePmsi varchar(255));" +
            "CREATE TABLE IF NOT EXISTS ETABLISSEMENT_GEO (FinessGeo varchar(9) PRIMARY KEY);";
        /// <summary>
        /// The fixed Id = 1 matches the only row that MAJ_ETABLISSEMENT ever writes.
        /// </summary>
        private const string SELECT_ETABLISSEMENT = "SELECT Finess, RaisonSociale, Statut, Annee, FichierParam, IdentSej, RepImportPMSI, RepSauvegarde, " +
            "PeriodeMois, PeriodeAnnee, PeriodeModeTest, SignaturePmsi FROM ETABLISSEMENT WHERE Id = 1";
        /// <summary>
        /// Because Id is always 1, each save replaces the whole row, including columns left null.
        /// </summary>
        private const string MAJ_ETABLISSEMENT = "INSERT or REPLACE INTO ETABLISSEMENT (Id, Finess, RaisonSociale, Statut, Annee, FichierParam, IdentSej, " +
            "RepImportPMSI, RepSauvegarde, PeriodeMois, PeriodeAnnee, PeriodeModeTest, SignaturePmsi) VALUES (1, @Finess, @RaisonSociale, @Statut, @Annee, " +
            "@FichierParam, @IdentSej, @RepImportPMSI, @RepSauvegarde, @PeriodeMois, @PeriodeAnnee, @PeriodeModeTest, @SignaturePmsi)";

        /// <summary>Etablissement enregistré, ou null avant le premier enregistrement.</summary>
        public Etablissement RecupererEtabEnCours()
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLES);
            List<List<object>> resultat = Etat.BaseEtab.Selection(SELECT_ETABLISSEMENT);
            // No row means nothing has been saved yet, so the caller gets null rather than an
            // empty establishment.
            if (resultat.Count == 0)
            {
                return null;
            }
            List<object> ligne = resultat[0];
            Etablissement etab = new Etablissement();
            // These indices follow the column order of SELECT_ETABLISSEMENT, so changing the query
            // means changing the indices too.
            etab.FINESS = Texte(ligne[0]);
            etab.RaisonSociale = Texte(ligne[1]);
            // Statut and IdentSej are stored as enum integers and cast back without a range check,
            // so an unknown number gives an undefined enum value.
            etab.Statut = (Statut)Convert.ToInt32(ligne[2]);
            etab.Annee = Texte(ligne[3]);
            etab.FichierParam = Texte(ligne[4]);
            etab.IdentSej = (TypeIdentSejour)Convert.ToInt32(ligne[5]);
            etab.RepImportPMSI = Texte(ligne[6]);
            etab.RepSauvegarde = Texte(ligne[7]);
            etab.PeriodeMois = Convert.ToInt32(ligne[8]);
            etab.PeriodeAnnee = Convert.ToInt32(ligne[9]);
            // Three states: a NULL column gives null, 1 gives true, and any other number gives
            // false.
            etab.PeriodeModeTest = ligne[10] == DBNull.Value ? (bool?)null : Convert.ToInt32(ligne[10]) == 1;
            etab.SignaturePmsi = Texte(ligne[11]);
            // The list is read back sorted by FINESS, so its order can differ from the order it
            // was saved in.
            foreach (List<object> geo in Etat.BaseEtab.Selection("SELECT FinessGeo FROM ETABLISSEMENT_GEO ORDER BY FinessGeo"))
            {
                etab.ListEtabGeo.Add(new EtablissementGeo { FinessGeo = Texte(geo[0]) });
            }
            return etab;
        }

        public void Enregistrer(Etablissement etab)
        {
            Etat.BaseEtab.CreationNouvelleTable(CREATION_TABLES);
            Format format = new Format();
            format.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, etab.FINESS));
            format.ChampFormat.Add(new ChampFormat("RaisonSociale", 0, 0, DbType.String, etab.RaisonSociale));
            format.ChampFormat.Add(new ChampFormat("Statut", 0, 0, DbType.Int32, (int)etab.Statut));
            format.ChampFormat.Add(new ChampFormat("Annee", 0, 0, DbType.String, etab.Annee));
            format.ChampFormat.Add(new ChampFormat("FichierParam", 0, 0, DbType.String, etab.FichierParam));
            format.ChampFormat.Add(new ChampFormat("IdentSej", 0, 0, DbType.Int32, (int)etab.IdentSej));
            format.ChampFormat.Add(new ChampFormat("RepImportPMSI", 0, 0, DbType.String, etab.RepImportPMSI));
            format.ChampFormat.Add(new ChampFormat("RepSauvegarde", 0, 0, DbType.String, etab.RepSauvegarde));
            format.ChampFormat.Add(new ChampFormat("PeriodeMois", 0, 0, DbType.Int32, etab.PeriodeMois));
            format.ChampFormat.Add(new ChampFormat("PeriodeAnnee", 0, 0, DbType.Int32, etab.PeriodeAnnee));
            // An absent value is stored as NULL, so reading it back restores null; true is stored
            // as 1 and false as 0.
            format.ChampFormat.Add(new ChampFormat("PeriodeModeTest", 0, 0, DbType.Int32, etab.PeriodeModeTest.HasValue ? (object)(etab.PeriodeModeTest.Value ? 1 : 0) : null));
            format.ChampFormat.Add(new ChampFormat("SignaturePmsi", 0, 0, DbType.String, etab.SignaturePmsi));
            Etat.BaseEtab.ExecuterRequete(MAJ_ETABLISSEMENT, format);

            List<Format> geos = new List<Format>();
            foreach (EtablissementGeo geo in etab.ListEtabGeo)
            {
                Format ligne = new Format();
                ligne.ChampFormat.Add(new ChampFormat("FinessGeo", 0, 0, DbType.String, geo.FinessGeo));
                geos.Add(ligne);
            }
            // All geographic rows are cleared before the insert, and an empty list leaves the
            // table empty.
            Etat.BaseEtab.ExecuterRequete("DELETE FROM ETABLISSEMENT_GEO", new Format());
            Etat.BaseEtab.Insertion("INSERT INTO ETABLISSEMENT_GEO (FinessGeo) VALUES (@FinessGeo)", geos);
        }

        /// <summary>
        /// Vérifie le code d'accès M00 que l'établissement a reçu pour une archive PMSI.
        /// La règle de ce code appartient à l'ATIH et ne figure pas dans le logiciel :
        /// un code qui ne peut pas être vérifié est refusé.
        /// </summary>
        public static bool VerifierCodeM0(string code, string signatureArchive)
        {
            return false;
        }

        /// <summary>
        /// DBNull becomes an empty string; any other value goes through Convert.ToString.
        /// </summary>
        private static string Texte(object valeur)
        {
            return valeur == DBNull.Value ? string.Empty : Convert.ToString(valeur);
        }
    }

    /// <summary>
    /// Service des établissements géographiques : leur liste est enregistrée avec l'établissement.
    /// </summary>
    public class EtablissementGeoSrv
    {
    }
}
